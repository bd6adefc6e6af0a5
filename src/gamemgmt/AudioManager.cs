using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Sirenix.OdinInspector;

namespace com.lantavik.gamemgmt
{

	/// <summary>
	/// Owns one AudioSource per configured clip, all added to this GameObject. Sounds obey
	/// soundsSetting and themes obey musicSetting. Each theme is tracked by the channel number it
	/// was last played on.
	/// </summary>
	public class AudioManager : GameManagerModule
	{
		
		[Header("AudioManager ---------------")]
		[ListDrawerSettings(NumberOfItemsPerPage = 8)]
		public AudioManagerClip[] soundClips;
		[ListDrawerSettings(NumberOfItemsPerPage = 8)]
		public AudioManagerClip[] themeClips;
		[HideInInspector]
		protected string moduleName = "AudioManager";

		// The theme each fading channel plays when its fade ends; a request during the fade replaces it.
		Dictionary<int, string> fadingChannels = new Dictionary<int, string>();



		/// <summary>
		/// Sources are created only here, and only if GMInitialize has already set gameManager.
		/// Until then GetSound and GetTheme return null. Entries without a clip or name never get a
		/// source and are never found.
		/// </summary>
		void Start()
		{
			if (gameManager != null)
			{	
				// Add audio sources for sound effects
				foreach(AudioManagerClip sound in soundClips)
				{
					if (sound.clip != null &&  sound.name.Length > 0)
					{
						sound.isTheme = false;
						this.SetSound(sound);
					}
				}

				// Add audio sources for themes
				foreach (AudioManagerClip sound in themeClips)
				{
					if (sound.clip != null && sound.name.Length > 0)
					{
						sound.isTheme = true;
						this.SetSound(sound);
					}
				}

			}
		}

		public override void GMStart()
		{
			if (gameManager != null && gameManager.gamePlayerPrefs != null)
			{	
				this.Log("Initialize " + (gameManager.gamePlayerPrefs.soundsSetting ? "sounds active" : "sounds NOT active") + " / " + (gameManager.gamePlayerPrefs.musicSetting ? "music active" : "music NOT active"));
				this.SetVolume();
				this.OnStartFadeIn(2f); // Just to play the intro music
			}
		}


		void SetSound(AudioManagerClip sound)
		{
			sound.source = gameObject.AddComponent<AudioSource>(); // Create audiosource for this clip
			sound.source.clip = sound.clip;
			sound.source.volume = sound.volume;
			sound.source.pitch = sound.pitch;
			sound.source.playOnAwake = false; // Dont play on awake
			sound.source.loop = sound.loop;
		}

		/// <summary>
		/// Mutes all audio, use only temporally (10seconds max)
		/// </summary>
		public void TempMute(bool off)
		{
			// AudioListener.volume is global, so this silences every source, not only this
			// manager's.
			if (!off) {
				AudioListener.volume = 1;
			} else {
				AudioListener.volume = 0;
			}
		}

		/// <summary>
		/// Stops all sound and music
		/// </summary>
		public void StopAll()
		{
			// This stops every active AudioSource in the scene, including ones this manager does
			// not own.
			AudioSource[] audioSources = FindObjectsOfType<AudioSource>();
			foreach(AudioSource audioSource in audioSources)
			{
				audioSource.Stop();
			}
		}

		/// <summary>
		/// Sets the listener volume to full
		/// </summary>
		public void SetVolume()
		{
			// This also undoes TempMute(true), so anything that calls it during a pause unmutes
			// audio.
			AudioListener.volume = 1;
		}

		/// <summary>
		/// Logs the message with the debugging messages
		/// </summary>
		/// <param name="msg">Message.</param>
		public void Log(string msg)
		{
			if(debugMode)
			{
				Debug.Log("AudioManager: "+msg+ " t"+Time.time);
			}
		}

		/// <summary>
		/// Logs the warning message.
		/// </summary>
		/// <param name="msg">Message.</param>
		public void LogWarning(string msg)
		{
			Debug.LogWarning("AudioManager: "+msg+ " t"+Time.time);
		}

		/// <summary>
		/// Turns sounds off or on
		/// </summary>
		/// <param name="active">If set to <c>true</c> then sounds will be on.</param>
		public void SetSounds(bool active, bool force = false)
		{
			// force re-applies the current value. For sounds that only logs: the flag is checked
			// at play time, and sounds already playing are not stopped.
			if(active == gameManager.gamePlayerPrefs.soundsSetting && !force)
				return;
			
			gameManager.gamePlayerPrefs.soundsSetting = active;

			Log("SetSounds("+(active ? "true" : "false")+")");
		}

		/// <summary>
		/// Turns music off or on
		/// </summary>
		/// <param name="active">If set to <c>true</c> then music will be on.</param>
		public void SetMusic(bool active, bool force = false)
		{
			if(active == gameManager.gamePlayerPrefs.musicSetting && !force)
				return;

			gameManager.gamePlayerPrefs.musicSetting = active;

			// Turning music on restarts the intro theme on channel 0 through OnStartFadeIn.
			if (!gameManager.gamePlayerPrefs.musicSetting)
			{
				StopAllThemes();
			}else{
				OnStartFadeIn(1f);
			}

			Log("SetMusic("+(active ? "true" : "false")+")");
		}

		/// <summary>
		/// Change the background music
		/// </summary>
		public void SetAlternativeMusic(bool active, string themeName, bool force = false)
		{
			// Turning music on plays themeName on channel 0 instead of the intro. To switch theme
			// without changing the setting, pass the current setting with force true.
			if(active == gameManager.gamePlayerPrefs.musicSetting && !force)
				return;

			gameManager.gamePlayerPrefs.musicSetting = active;

			if (!gameManager.gamePlayerPrefs.musicSetting)
			{
				StopAllThemes();
			}else{
				SetVolume();
				PlayThemeInChannel(themeName, 0);
			}

			Log("SetMusic("+(active ? "true" : "false")+")");
		}

		#region SOUNDS
		public AudioManagerClip GetSound(string soundName)
		{
			if(soundName == null || soundName.Length <= 0)
			{
				return null;
			}

			if(soundClips == null || soundClips.Length <= 0)
			{
				return null;
			}

			if(debugMode)
			{
				Log("Get sound "+soundName);
			}

			// Array.Find returns the first exact, case-sensitive match, so a duplicate name hides
			// later entries.
			AudioManagerClip s = System.Array.Find(soundClips, sound => sound.name == soundName);
			if(s != null && s.source != null)
			{
				return s;
			}

			LogWarning("Sound not found "+soundName);
			return null;
		}
		#endregion

		#region THEMES
		public AudioManagerClip GetTheme(string soundName)
		{
			if(soundName == null || soundName.Length <= 0)
			{
				return null;
			}

			if(themeClips == null || themeClips.Length <= 0)
			{
				return null;
			}

			if(debugMode)
			{
				Log("Get theme "+soundName);
			}

			AudioManagerClip s = System.Array.Find(themeClips, sound => sound.name == soundName);
			if(s != null && s.source != null)
			{
				return s;
			}

			LogWarning("Theme not found "+soundName);
			return null;
		}

		public AudioManagerClip GetThemePlayingInChannel(int channel)
		{
			if(themeClips == null || themeClips.Length <= 0)
			{
				return null;
			}

			// Only a theme that is playing counts here. A stopped theme keeps its channel number
			// but is ignored.
			AudioManagerClip s = System.Array.Find(themeClips, sound => sound.channel == channel && sound.source != null && sound.source.isPlaying);
			if (s != null && s.source != null)
			{
				return s;
			}

			return null;
		}

		public AudioManagerClip GetThemeInChannel(int channel)
		{
			if(themeClips == null || themeClips.Length <= 0)
			{
				return null;
			}

			// The theme playing in the channel comes first; else a stopped theme of the channel
			// matches, so the volume controls act on a theme that was played in it.
			AudioManagerClip s = GetThemePlayingInChannel(channel) ?? System.Array.Find(themeClips, sound => sound.channel == channel && sound.source != null);
			if (s != null && s.source != null)
			{
				return s;
			}

			return null;
		}

		public AudioManagerClip PlayTheme(string soundName)
		{
			AudioManagerClip s = GetTheme(soundName);
				
			// With music off nothing plays and null is returned, so the caller assigns no channel.
			if(gameManager.gamePlayerPrefs.musicSetting && s != null)
			{
				Log("Play theme "+soundName);
				s.source.Stop(); // Avoids the sound to start over and over if played on coroutines
				s.source.Play();
				return s;
			}
			return null;
		}

		public void PlayThemeAndForget(string soundName)
		{
			PlayTheme(soundName);
		}

		public void StopTheme(string soundName)
		{
			AudioManagerClip s = GetTheme(soundName);
			if(s != null)
			{
				Log("Stop theme "+soundName);
				s.source.Stop();
			}
		}

		public void PlayThemeInChannel(string soundName, int channel)
		{
			AudioManagerClip soundInChannel = GetThemePlayingInChannel(channel);
			// If a different theme is playing in the channel, it fades out first and the new one
			// starts after the fade; while the fade runs, the last request is the one played. If
			// the same theme is already playing, nothing restarts. A null name only stops.
			if (fadingChannels.ContainsKey(channel))
			{
				fadingChannels[channel] = soundName;
			}else if(soundInChannel != null && soundInChannel.name != soundName)
			{
				fadingChannels[channel] = soundName;
				StartCoroutine(PlayThemeInChannelFadeCoroutine(soundName, channel, 0.1f));
			}else
			{
				if(soundName != null && soundName.Length > 0)
				{
					if(soundInChannel == null || soundInChannel.name != soundName)
					{
						AudioManagerClip playedSound = PlayTheme(soundName);
						if (playedSound != null)
						{
							// The channel is stored on the clip, so a theme stays tied to it until
							// it is played in another channel.
							playedSound.channel = channel;
						}
					}
				}	
			}
		}

		IEnumerator PlayThemeInChannelFadeCoroutine(string soundName, int channel, float delay)
		{
			AudioManagerClip soundInChannel = GetThemePlayingInChannel(channel);
			float prevVolume = soundInChannel.source.volume;
			// With the 0.1 s delay passed in, each step removes 0.05 in real time. A source at 0.6
			// takes 12 steps, about 1.2 s, even while timeScale is 0. AudioSource clamps volume at
			// 0, which ends the loop.
			while (soundInChannel.source.volume > 0)
			{
				soundInChannel.source.volume -= 0.05f;
				yield return new WaitForSecondsRealtime(delay);
			}

			soundInChannel.source.Stop();
			// Restoring the pre-fade volume means the theme plays at that level next time.
			soundInChannel.source.volume = prevVolume;
			soundName = fadingChannels[channel];
			fadingChannels.Remove(channel);

			if (soundName != null && soundName.Length > 0)
			{
				AudioManagerClip playedSound = PlayTheme(soundName);
				if (playedSound != null)
				{
					playedSound.channel = channel;
				}
			}

			yield return 0;
		}

		public void PlayAudioSource(AudioSource audioSource)
		{
			if(gameManager.gamePlayerPrefs.soundsSetting && audioSource != null)
			{
				audioSource.Play();
			}
		}

		public void StopSound(string soundName)
		{
			AudioManagerClip s = GetSound(soundName);
			if(s != null)
			{
				s.source.Stop();
			}
		}

		public AudioSource PlaySound(string soundName, bool oneShot = false)
		{
			if(soundName == null || soundName == string.Empty)
			{
				return null;
			}

			AudioManagerClip s = GetSound(soundName);
			if(s == null)
			{
				Debug.LogWarning("Cannot play sound: '"+soundName+"'. Sound not found.");
			}

			if(gameManager.gamePlayerPrefs.soundsSetting && s != null)
			{
				if (oneShot)
				{
					// PlayOneShot lets repeated calls overlap, while Play restarts the single
					// voice.
					s.source.PlayOneShot(s.source.clip);
				}else
				{
					s.source.Play();
				}
				// A source is returned only when something played. With sounds off this is null
				// even for a known name.
				return s.source;
			}
			return null;
		}

		public void PlaySoundOneShot(string soundName)
		{
			PlaySound(soundName, true);
		}

		IEnumerator PlaySoundCoroutine(string soundName, float delay)
		{
			// Real time, so the delay also elapses while the game is paused.
			yield return new WaitForSecondsRealtime(delay);
			PlaySound(soundName, false);
		}

		public void PlaySoundDelayed(string soundName, float delay)
		{
			if (delay > 0f)
			{
				StartCoroutine(PlaySoundCoroutine(soundName, delay));
			}else
			{
				PlaySound(soundName, false);
			}
		}

		/// <summary>
		/// Only channels 0 to 9 are cleared. Each playing theme fades out over time rather than
		/// stopping at once.
		/// </summary>
		public void StopAllThemes()
		{
			// Reset channels
			PlayThemeInChannel(null, 0);
			PlayThemeInChannel(null, 1);
			PlayThemeInChannel(null, 2);
			PlayThemeInChannel(null, 3);
			PlayThemeInChannel(null, 4);
			PlayThemeInChannel(null, 5);
			PlayThemeInChannel(null, 6);
			PlayThemeInChannel(null, 7);
			PlayThemeInChannel(null, 8);
			PlayThemeInChannel(null, 9);
		}
		#endregion

		#region CALLBACKS LAYER CONTROLS
		public void OnStartFadeIn(float duration)
		{
			SetVolume();
			PlayThemeInChannel("introMusic", 0); // Start again intro music
		}
		public void OnEndFadeIn()
		{
		}

		public void OnStartFadeOut(float duration)
		{
		}
		public void OnEndFadeOut()
		{
		}

		public void PlaySoundButton()
		{
			PlaySoundOneShot("button");
		}
		#endregion

		#region VOLUME CONTROLS
		public bool ResetThemeChannelVolume(int channel)
		{
			// Restores the clip's configured volume, undoing RiseThemeChannelVolume and
			// LowThemeChannelVolume.
			AudioManagerClip soundInChannel = GetThemeInChannel(channel);
			if(soundInChannel != null)
			{
				soundInChannel.source.volume = soundInChannel.volume;
				return true;
			}
			return false;
		}

		public float RiseThemeChannelVolume(int channel, float riseValue = 0.3f)
		{
			AudioManagerClip soundInChannel = GetThemeInChannel(channel);
			if(soundInChannel != null)
			{
				// AudioSource keeps volume within 0 to 1, so 0.8 + 0.3 returns 1. A result of 0
				// also means no theme is in the channel.
				soundInChannel.source.volume += riseValue;
				return soundInChannel.source.volume;
			}
			return 0f;
		}

		public float LowThemeChannelVolume(int channel, float lowValue = 0.3f)
		{
			AudioManagerClip soundInChannel = GetThemeInChannel(channel);
			if(soundInChannel != null)
			{
				soundInChannel.source.volume -= lowValue;
				return soundInChannel.source.volume;
			}
			return 0f;
		}
		#endregion
	}

}
