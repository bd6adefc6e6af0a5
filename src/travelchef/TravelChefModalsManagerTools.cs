/*
 * Thin MonoBehaviour that forwards OpenModal and Close to whichever TravelChefModalsManager is the
 * current static instance.
 */
using UnityEngine;

namespace com.lantavik.travelchef {
	public class TravelChefModalsManagerTools : MonoBehaviour {
		public TravelChefModalsManager modalsManager {
			get {
				return TravelChefModalsManager.instance;
			}
		}

		public void OpenModal(string modalName) {
			modalsManager.OpenModal(modalName);
		}

		public void Close() {
			modalsManager.Close();
		}
	}
}
