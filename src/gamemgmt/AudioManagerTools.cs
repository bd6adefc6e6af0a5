using UnityEngine;

namespace com.lantavik.gamemgmt
{
	/// <summary>
	/// Audio manager tools.
	/// This class is used so that other unity objects can callback to the AudioManager
	/// and they cannot reference the AudioManager directly since it is in "Shared" folder.
	/// Functions should always do callbacks to GameManager or AudioManager
	/// </summary>
	public class AudioManagerTools : MonoBehaviour 
	{
		/// <summary>
		/// GameManager.instance is resolved on every call, so these methods need a GameManager that
		/// has already awoken.
		/// </summary>
		public GameManager gameManager { get { return GameManager.instance; } }

		#region Sounds methods
		/// <summary>
		/// The one-argument overloads let these be bound from inspector UnityEvents, which pass at
		/// most one argument.
		/// </summary>
		public void PlaySound(string soundName, bool oneShot = false)
		{
			gameManager.audioManager.PlaySound(soundName, oneShot);
		}

		/// <summary>
		/// Plays a specific sound.
		/// </summary>
		/// <param name="soundName">Name.</param>
		public void PlaySound (string soundName)
		{
			gameManager.audioManager.PlaySound(soundName, false);
		}

		public void StopSound(string soundName)
		{
			gameManager.audioManager.StopSound(soundName);
		}

		public void PlaySoundOneShot (string soundName)
		{
			gameManager.audioManager.PlaySoundOneShot(soundName);
		}

		/// <summary>
		/// Keeps the current music setting and forces channel 0 to switch to themeName. With music
		/// off it stops themes instead.
		/// </summary>
		public void SetAlternativeMusic (string themeName)
		{
			gameManager.audioManager.SetAlternativeMusic(gameManager.gamePlayerPrefs.musicSetting, themeName, true);
		}
		#endregion
	}
}
