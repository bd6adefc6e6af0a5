/*
 * Runs the game-wide manager. It registers itself as the static instance, adds the config module,
 * counts app opens, treats the escape key as a per-scene back action and decides when the rate
 * prompt may appear. Modal dialogs live in a separate scene that is loaded additively on demand.
 * The nested handler keeps the pending modal name and close action while that scene loads, then
 * replays the open request once SetModalsManager is called with the loaded manager. Closing
 * unloads the whole modal scene and runs the gathered close actions.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using com.lantavik.tools;
using com.lantavik.gamemgmt;
using UnityEngine.Events;

namespace com.lantavik.travelchef
{
public class TravelChefGameManager : GameManager
{
	[Header("References --------")]
	public GenericModal modalSettings;
	public TCVideoViewedModal modalViewedVideo;
	public GenericModal modalGetSupplyBox;
	public TCRateMeModal modalRate;
	public bool autoOpenWorld = false;

	#region "Module Handlers"
	/// <summary>
	/// Keeps one pending open request at a time, so a second request made during loading replaces
	/// the first request's modal name and close action.
	/// </summary>
	public class ModalsManagerHandler
	{
		#region "variables"
		TravelChefGameManager gameManager;
		TravelChefModalsManager modalsManager; // Modal Manager
		Scene modalsManagerScene; // Modal Manager
		UnityAction<string, UnityAction> modalsManagerOnSetCallback;
		string modalName;
		UnityAction modalOnClose;
		bool modalsManagerLoading; // Modal Manager scene asked for, not set yet
		#endregion
		#region "initialization"
		public ModalsManagerHandler(TravelChefGameManager gameManager)
		{
			this.gameManager = gameManager;
		}
		#endregion

		#region "privates"
		/// <summary>
		/// If the scene is not loaded yet, the stored callback fires later from SetModalsManager;
		/// otherwise it fires right away. A request while the scene loads loads it no second time.
		/// </summary>
		void LoadModalsManager(UnityAction<string, UnityAction> callback, string modalName, UnityAction onClose)
		{
			modalsManagerOnSetCallback = callback;
			this.modalName = modalName;
			modalOnClose = onClose;
			if (modalsManager == null)
			{
				if (!modalsManagerLoading)
				{
					modalsManagerLoading = true;
					// Additive loading keeps the current scene under the modals, and the flag
					// blocks a second load until SetModalsManager clears it.
					SceneManager.LoadSceneAsync(gameManager.modalsManagerSceneName, LoadSceneMode.Additive);
				}
			}
			else
			{
				if (modalsManagerOnSetCallback != null)
				{
					modalsManagerOnSetCallback(this.modalName, modalOnClose);
				}
			}
		}
		#endregion
		#region "delegated ACTIONS"

		// ! Close ModalManager
		public void Close()
		{
			gameManager.DebugLog("CloseModalsManager < " + (modalsManager != null ? modalsManager.gameObject.name : "null"));
			if (modalsManager != null)
			{
				// Unloads the scene recorded in SetModalsManager, removing every modal in it at
				// once.
				SceneManager.UnloadSceneAsync(modalsManagerScene);	
			}

			if (modalOnClose != null)
			{
				modalOnClose();
			}

			// Reset so that the next OpenModal loads the scene afresh and starts with no gathered
			// close actions.
			modalName = null;
			modalOnClose = null;
			modalsManager = null;
		}

		// ! Set the current ModalManager
		public void SetModalsManager(TravelChefModalsManager modalsManager)
		{
			gameManager.DebugLog("Set ModalsManager < " + modalsManager.gameObject.name);
			this.modalsManager = modalsManager;
			// Clearing the flag lets a later close-then-open cycle start a new load.
			modalsManagerLoading = false;
			modalsManagerScene = modalsManager.gameObject.scene;

			// last call after loading
			if (modalsManagerOnSetCallback != null)
			{
				// OpenModal runs again, now finds the manager set, and opens the stored modal.
				modalsManagerOnSetCallback(modalName, modalOnClose);
			}
		}

		public void OpenModal(string modalName, UnityAction onClose = null)
		{
			if (onClose == null)
			{
				// A no-op action replaces null, so each request stores a callable close action.
				onClose = delegate() { };
			}
			gameManager.DebugLog("OpenModal > " + modalName);
			// Uses Unity's object truth test, so a destroyed manager counts as absent just like a
			// null one.
			if (modalsManager)
			{
				// Over an open modal the close action is added, as Close unloads them all; the call
				// replayed after loading brings the stored action itself.
				if (onClose != modalOnClose) modalOnClose += onClose;
				modalsManager.OpenModal(modalName);
			}
			else
			{
				// Passes OpenModal itself as the callback, so this same method runs again once the
				// scene's manager is set.
				LoadModalsManager(OpenModal, modalName, onClose);
			}
		}

		public GenericModal GetModal(string modalName)
		{
			gameManager.DebugLog("GetModal > " + modalName);
			if (modalsManager)
			{
				return modalsManager.GetModal(modalName);
			}
			// Null while the modal scene is absent or still loading; GetModal never starts a load.
			return null;
		}
		#endregion
	}
	#endregion "Module Handlers"

	#region "singleton"
	[System.NonSerialized]
	public static TravelChefGameManager instance;
	#endregion

	#region "SCENE OBJECTS"
	public GamePlayManager gamePlayManager;
	#endregion "SCENE OBJECTS"

	#region "inspector connections"
	[Header("TravelChefManager Settings --------")]
	public string modalsManagerSceneName = "TC2ModalsScene";
	public string worldSelectionSceneName = "TC5World";
	public string playSceneNamePrefix = "TC_WorldLevelPlay";
	#endregion

	#region "module connections"
	[Header("MANAGERS MODULES --------")]
	public TravelChefGameConfig config;
	#endregion "module connections"

	#region "MODULES Variables"
	[System.NonSerialized]
	public ModalsManagerHandler modalsManagerHandler;
	#endregion "MODULES Variables"
	#region "inspector variables"
	#endregion "inspector variables"

	#region unity methods
	protected override void SetInstance()
	{
		base.SetInstance();
		// Sets the static reference that TravelChefGameManagerTools reads, after the base call.
		TravelChefGameManager.instance = this;
	}

	protected override void AddModules()
	{
		base.AddModules();
		// Only an assigned config joins the module list.
		if (config != null)
		{
			this.modules.Add(config);
		}
	}

	public GameObject loaderTipObject;

	protected override void Start()
	{
		DebugLogForce("---------------------------- Welcome to TRAVEL CHEF -------------------------------");
		base.Start();
		// The handler exists only from Start onward, so calls through modalsManagerHandler before
		// then find it null.
		modalsManagerHandler = new ModalsManagerHandler(this);

		// Counted on each start of this manager; ShouldDisplayRateMe uses the count to allow the
		// prompt only on every third start.
		GetPlayerPrefs().totalAppOpens++;
		Debug.Log(GetPlayerPrefs().totalAppOpens);
	}

	public string GetLevelSceneName(int levelNumber, int worldNumber)
	{
		// The preferences key takes the world number first, then the level number.
		return playSceneNamePrefix + GetPlayerPrefs().GetKeyForWorldLevel(worldNumber, levelNumber);
	}
	#endregion

	public void Update()
	{
		base.Update();
		
		// Unity maps the Android back button to escape; the key is handled here only when the
		// loader's generic back handling is off.
		if (Input.GetKeyUp("escape") && !loaderManager.useGenericBack)
		{
			CustomBack();
		}

		// every X seconds
		if (Time.unscaledTime >= totalStarsCheck)
		{
			// Throttles the check to every 10 seconds: at unscaled time 12.3 the next check runs
			// at 22.3 or later, unaffected by time scale.
			totalStarsCheck = Time.unscaledTime + 10f;
			// At 6 stars or fewer an assigned loader tip object is hidden, and nothing in this
			// method shows it again.
			if (GetPlayerPrefs().playerTotalStars <= 6f && loaderTipObject != null)
			{
				loaderTipObject.SetActive(false);
			}
		}
		
	}

	// ! Back manager
	[Header("DO NOT SET----")]
	public bool useHelpRequested;
	private void CustomBack()
	{
		// While a level is in play, shown by an assigned gameplay manager, back returns to world
		// selection after setting autoOpenWorld.
		if (gamePlayManager != null)
		{
			autoOpenWorld = true;
			loaderManager.OpenScene(worldSelectionSceneName);
			return;
		}

		switch (loaderManager.currentSceneName)
		{
			case "TC5World":
			
			// In world selection, back first closes an open world and returns to the play scene
			// only when no world is open; with no selection manager found it does nothing.
			WorldSelectionManager worldSelectionManager = GameObject.FindObjectOfType<WorldSelectionManager>();
			if (worldSelectionManager != null)
			{
				if (worldSelectionManager.currentWorld.isOpen)
				{
					worldSelectionManager.CloseWorld();
				}
				else
				{
					loaderManager.OpenScene("TC4Play");
				}
			}
			break;
			// went back from world selection
			case "TC4Play":
			// Marks the intro as unseen before reopening the intro scene.
			GetPlayerPrefs().introViewed = false;
			loaderManager.OpenScene("TC3Intro");
			break;
			// went back from intro
			case "TC3Intro":
			// Back from the intro quits the app; any other scene name matches no case, so back
			// does nothing.
			Application.Quit();
			break;
		}
	}
	#region Rate Me Modal
	public void DisplayInternalRateMe()
	{
		string url = "http://market.android.com/details?id=com.lantavik.travelchef";
		Application.OpenURL(url);
	}
	#endregion

	#region Rate Me Modal
	public bool ShouldDisplayRateMe()
	{
		// Each check below can return false on its own: a best world below 2, a version already
		// rated, or an app-open count that is not a multiple of 3, such as 4.
		if (GetPlayerPrefs().bestWorld < 2)
		{
			return false;
		}

		// rate me should only work again if a new version of the game is submitted for aprove
		if (GetPlayerPrefs().IsVersionRated(Application.version))
		{
			return false;
		}

		if (GetPlayerPrefs().totalAppOpens % 3 != 0)
		{
			return false;
		}

		// The wait grows with declines: 0 declines give 0 seconds, 1 gives 86400, 2 give 604800,
		// and 3 or more give 1296000.
		int totalSeconds = 86400; // 1 day

		// the more times the user has declined the rate me modal, the longer it waits to display it again
		if (GetPlayerPrefs().userDeclinedRateTimes == 0)
		{
			totalSeconds = totalSeconds * 0;
		}
		else if (GetPlayerPrefs().userDeclinedRateTimes == 1)
		{
			totalSeconds = totalSeconds * 1;
		}
		else if (GetPlayerPrefs().userDeclinedRateTimes == 2)
		{
			totalSeconds = totalSeconds * 7;
		}
		else
		{
			totalSeconds = totalSeconds * 15;
		}

		// CUtils judges whether the named action is available against the computed wait; when it
		// is not, the remaining time is logged.
		bool returns = CUtils.IsActionAvailable("show-rate-modal", totalSeconds, true);
		
		if (!returns)
		{
			DebugLog("Rate modal skipped. Time left: " + CUtils.GetActionRemainingTime("show-rate-modal", totalSeconds).ToString() + " seconds");
		}

		return returns;
	}
	#endregion "Rate Me Modal"

	#region "getters"
	public TravelChefGamePlayerPrefs GetPlayerPrefs()
	{
		// The base preferences object must actually be a TravelChefGamePlayerPrefs, or this cast
		// throws.
		return (TravelChefGamePlayerPrefs)gamePlayerPrefs;
	}
	private float totalStarsCheck;
	#endregion "getters"
}
}
