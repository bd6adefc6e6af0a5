/*
 * Opens the bestiary book. Initialize links the book back to this modal and logs an analytics
 * event with the count of unseen animals; Open clears that count and starts the opening animation.
 * Start fetches the game manager singleton once, and Initialize calls it so that it works even
 * before Unity has run Start.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using com.lantavik.gamemgmt;
using Firebase.Analytics;

namespace com.lantavik.travelchef
{
public class TCBestiaryModal : MonoBehaviour
{
	[Sirenix.OdinInspector.Title("References")]
	public RectTransform			contentRect;
	public TCBestiary				bestiary;

	[Header("DO NOT SET ----------------------")]
	public TravelChefGameManager	gameManager;

	protected bool					started;

	private void Start()
	{		
		if(!started)
		{
			gameManager = TravelChefGameManager.instance;

			started = true;
		}
	}

	public void Initialize()
	{		
		Start();


		bestiary.Initialize(this);

        Parameter[] parameters =
        {
            new Parameter("newAnimals" , gameManager.GetPlayerPrefs().playerNewAnimals),
            new Parameter("currentScene", gameManager.loaderManager.currentSceneName)
        };

        FirebaseAnalytics.LogEvent("bestiary_modal_open", parameters);
	}

	//COMPONENT ================================================================================
	//==========================================================================================

	public void Open()
	{
		// Cleared here rather than in Initialize, so the analytics event logged there still
		// carries the earlier count.
		gameManager.GetPlayerPrefs().playerNewAnimals = 0;
		bestiary.Open();
	}

	public void Close()
	{
	}

	//HELPERS ======================================================================
	//=============================================================================
}
}
