using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using com.lantavik.gamemgmt;
using com.lantavik.tools;

namespace com.lantavik.ui{
	/// <summary>
	/// Promo shown in place of a network ad, on the GenericModal of this object: one of the games
	/// is picked at random, its logo and icon are shown and the link opens its URL. callbackOK runs
	/// once the modal has closed.
	/// </summary>
	public class StaticAdModal : MonoBehaviour
    {
		[Header("Debug -----------------------")]
		public bool debugMode = false;

		[Header("Games -----------------------")]
		public StaticAdGame[] games;

		[Header("References -----------------------")]
		public Image gameLogoImage;
		public Image gameIconImage;

		[Header("Do not set -----------------------")]
		public StaticAdGame currentGame;

		private GenericModal modal;

		void DebugMsg(string msg)
        {
			if (debugMode)
			{
				Debug.Log("StaticAdModal (" + gameObject.name + "): " + msg);
			}
        }

		/// <summary>
		/// While the promo is already showing, the new callback takes the place of the earlier one
		/// (as GenericModal.ModalOpen does) and runs on that close.
		/// </summary>
		public void ShowModal(UnityAction callbackOK = null)
        {
			if (modal == null)
			{
				modal = GetComponent<GenericModal>();
			}

			if (games != null && games.Length > 0)
			{
				currentGame = games[Random.Range(0, games.Length)];
				if (gameLogoImage != null)
				{
					gameLogoImage.sprite = currentGame.gameLogo;
				}
				if (gameIconImage != null)
				{
					gameIconImage.sprite = currentGame.gameIcon;
				}
			}

			DebugMsg("Show " + (currentGame != null ? currentGame.name : "no game"));
			modal.ModalOpen(null, delegate (bool closed)
			{
				if (callbackOK != null)
				{
					callbackOK();
				}
			});
		}

		public void OnGameLinkClick()
        {
			if (currentGame != null && !string.IsNullOrEmpty(currentGame.gameUrl))
			{
				CUtils.OpenUrl(currentGame.gameUrl);
			}
		}
    }
}
