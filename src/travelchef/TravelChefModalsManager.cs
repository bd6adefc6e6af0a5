/*
 * Holds a scene's modal panels and serves as the static access point for them: it opens modals by
 * uid and relays their closes to the game manager's modals handler. Awake wires each modal's
 * close-complete event to Close and makes this object the instance. A coroutine then registers it
 * with the handler and can open autoOpenModal after a one-second real-time wait.
 */
using System.Collections;
using System.Collections.Generic;
using com.lantavik.gamemgmt;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace com.lantavik.travelchef
{
	public class TravelChefModalsManager : MonoBehaviour {
		[Header("References --------")]
		public List<GenericModal> modals;

		[Header("DEBUG --------")]
		public bool debugMode;
		[Header("DO NOT SET --------")]
		public static TravelChefModalsManager instance;
		[Header("Settings --------")]
		public string autoOpenModal = string.Empty;

		protected void Awake() {
			// The newest manager wins: an older instance's whole GameObject is destroyed
			// immediately.
			if (instance != null && instance!=this) {
				DebugLog("ModalsManager instance already present, destroying original instance...");
				DestroyImmediate (instance.gameObject);
			}
			
			foreach (GenericModal modal in modals) {
				if (modal != null) {
					modal.onCloseComplete.AddListener(this.Close);
				}
			}
				
			SetInstance();
		}
        
		protected void SetInstance() {
			instance = this;
			StartCoroutine ("SetInstanceCoroutine");            
		}
		
		IEnumerator SetInstanceCoroutine() {
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			if(TravelChefGameManager.instance!=null) {
				TravelChefGameManager.instance.modalsManagerHandler.SetModalsManager(this);
			}
			if(!string.IsNullOrEmpty(autoOpenModal)) {
				// A real-time wait, so it still elapses when timeScale is 0.
				yield return new WaitForSecondsRealtime(1f);
				OpenModal(autoOpenModal);
			}
		}

		public void Close() {
			if (TravelChefGameManager.instance != null && SceneManager.sceneCount>2) {
				TravelChefGameManager.instance.modalsManagerHandler.Close();
			}
		}

		/// <summary>
		/// An unknown name opens nothing and is only logged, and only in debug mode.
		/// </summary>
		public void OpenModal(string modalName) {
			GenericModal modal = GetModal(modalName);
			if(modal!=null) {
				DebugLog("OpenModal > "+modalName);
				modal.DoModalOpen();
				return;
			}
			DebugLog("OpenModal > "+modalName+" MODAL NOT FOUND!");
		}

		public GenericModal GetModal(string modalName) {
			foreach(GenericModal modal in modals) {
				// Null entries are skipped, as in Awake.
				if(modal!=null && modal.uid==modalName) {
					return modal;
				}
			}
			return null;
		}
		
		public void DebugLog(string msg) {
            if(debugMode) {
                Debug.Log("TravelChefModalsManager at "+gameObject.name+": "+msg);
            }
		}
	}
}
