/*
 * Forwards modal open requests from scene objects to the singleton game manager's modal handler.
 * The single-argument overload opens a modal with no close action.
 */
using UnityEngine;
using com.lantavik.gamemgmt;
using com.lantavik.tools;
using UnityEngine.Events;

namespace com.lantavik.travelchef
{
public class TravelChefGameManagerTools : MonoBehaviour
{
	public TravelChefGameManager gameManager
	{
		get
		{
			return TravelChefGameManager.instance;
		}
	}

	public void OpenModal(string modalName)
	{
		OpenModal(modalName, null);
	}

	public void OpenModal(string modalName, UnityAction onClose = null)
	{
		// Depends on the manager's Start having created the handler and on the static instance
		// being set.
		gameManager.modalsManagerHandler.OpenModal(modalName, onClose);
	}
	
}
}
