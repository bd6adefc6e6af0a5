/*
 * Keeps a single scene-wide manager that collects the module components assigned in the inspector
 * and drives their lifecycle hooks, then boots the game. Awake claims the static instance and
 * builds the module list. OnEnable creates the boot semaphore group and runs GMInitialize and then
 * GMInitializeLate on every module. Start runs GMStart, fires onGMStart and arms the boot group.
 * When the group completes, BootComplete notifies the modules and opens the next scene. Update
 * fans two periodic ticks out to the modules and subscribers, and a coroutine polls network
 * reachability in the background.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using com.lantavik.tools;

namespace com.lantavik.gamemgmt
{
	/// <summary>
	/// Game manager Class.
	/// Store most common game manager functions and other manager classes
	/// Base class, this class must be enhanced for each game
	/// </summary>
	public class GameManager : MonoBehaviour 
	{
		#region MANAGERS REFERENCES
		[Header("MANAGERS MODULES --------")]
		public LoaderManager loaderManager;
		public AudioManager audioManager;
		public VibrationManager vibrationManager;
		public GamePlayerPrefs gamePlayerPrefs;
		public AchievementsManager achievementsManager;
		public NotificationsManager notificationsManager;
		public SemaphoreManager semaphoreManager;
		public AdsManager adsManager;
		public FirebaseManager firebaseManager;
		#endregion

		#region DEBUG
		[Header("DEBUG --------")]
		public bool debugMode = false;
		[NonSerialized]
		[Header("DO NOT SET --------")]
		public bool isNetworkConnected = false;
		#endregion

		#region PROPERTIES
		[NonSerialized]
		public static GameManager instance = null;
		protected bool hasBeenEnabled = false;
		protected bool hasBeenInitialized = false;

		[HideInInspector]
		public LeChuckAPI lechuck; // Lechuck API object (static reference)
		#endregion

		#region CALLBACKS
		[NonSerialized]
		public UnityAction onGMLowFrequencyUpdate;
		[NonSerialized]
		public UnityAction onGMVeryLowFrequencyUpdate;
		[NonSerialized]
		public UnityAction onGMStart;
		[NonSerialized]
		public UnityAction onGMBootComplete;
		[NonSerialized]
		public UnityAction<Scene> onGMSceneLoaded;
		[NonSerialized]
		public UnityAction<Scene> onGMSceneUnloaded;
		#endregion

		#region BOOT
		[NonSerialized]
		[HideInInspector]
		public SemaphoreGroup bootSemaphoreGroup;
		protected float nextLowFrequencyUpdate;
		protected float nextVeryLowFrequencyUpdate;
		#endregion

		#region SETTINGS
		[Header("Settings --------")]
		public string checkConnectionUrl = "https://www.gameportal.example/crossdomain.xml";
		public float bootMinDelay = 0.5f; // Delay before booting
		#endregion

		#region MODULES
		[NonSerialized]
		public List<GameManagerModule> modules = new List<GameManagerModule>();
		#endregion

		#region FREQUENCY
		[NonSerialized]
		public float lowFrequencyTime = 0.1f;
		[NonSerialized]
		public float veryLowFrequencyTime = 1f;
		#endregion

		#region Monobehavior
		protected virtual void Awake()
		{
			// Singleton
			if (instance != null)
			{
				DebugLog("GameManager instance already present on scene, destroying ourselves...");
				// The duplicate returns before AddModules, so only the first manager's modules
				// ever receive hooks.
				DestroyImmediate(gameObject);
				return;
			}

			SetInstance();
			// Modules must be listed before OnEnable runs, because OnEnable and Start only iterate
			// this list.
			AddModules();
			LoadLechuckAPI();
		}	

		protected virtual void SetInstance()
		{
			instance = this;
		}

		/// <summary>
		/// Only assigned references are added, and the order of these checks is the order in which
		/// every hook reaches the modules. For example, gamePlayerPrefs gets GMStart before
		/// audioManager does.
		/// </summary>
		protected virtual void AddModules()
		{
			// Loader manager
			if (loaderManager != null)
			{
				// Add Loader manager
				modules.Add(loaderManager);

				// Add Loader manager callbacks
				loaderManager.onLoadScene += (scene) =>
				{
					// The loader's scene events are forwarded to this manager's subscribers; the
					// null check covers the case where nobody has subscribed.
					if (onGMSceneLoaded != null)
					{
						onGMSceneLoaded(scene);
					}
				};
				loaderManager.onUnloadScene += (scene) =>
				{
					if (onGMSceneUnloaded != null)
					{
						onGMSceneUnloaded(scene);
					}
				};
			}

			// Game player prefs
			if (gamePlayerPrefs != null)
			{
				// Add Game player prefs
				modules.Add(gamePlayerPrefs);
			}

			// Achievements manager
			if (achievementsManager != null)
			{
				modules.Add(achievementsManager);
			}

			// Notifications manager
			if (notificationsManager != null)
			{
				modules.Add(notificationsManager);
			}

			// Semaphore manager
			if (semaphoreManager != null)
			{
				modules.Add(semaphoreManager);
			}

			// AudioManager manager
			if (audioManager != null)
			{
				modules.Add(audioManager);
			}

			// Ads manager
			if (adsManager != null)
			{
				modules.Add(adsManager);
			}

			// Vibration manager
			if (vibrationManager != null)
			{
				modules.Add(vibrationManager);
			}

			// Firebase manager
			if (firebaseManager != null)
			{
				modules.Add(firebaseManager);
			}
		}

		protected virtual void OnEnable()
		{
			DebugLog("OnEnable()");
			// OnEnable runs each time the component is re-enabled; the flag keeps group creation
			// and module initialization to a single run. This block requires semaphoreManager to
			// be assigned.
			if (!hasBeenEnabled)
			{
				hasBeenEnabled = true;

				// Boot semaphore group
				bootSemaphoreGroup = semaphoreManager.AddSemaphoreGroup();
				bootSemaphoreGroup.id = "GameManagerBoot";
				// Checking stays off until Start enables it, after every module has run
				// GMInitialize, GMInitializeLate and GMStart.
				bootSemaphoreGroup.DisableCheck();
				bootSemaphoreGroup.onComplete += (sg) =>
				{
					BootComplete(sg.IsSuccess());
				};

				// Modules GMInitialize
				foreach (GameManagerModule gm in modules)
				{
					// Each module stores this manager and the boot group here, so the group must
					// already exist before this loop.
					gm.GMInitialize(this);
				}

				// Modules GMInitializeLate
				foreach (GameManagerModule gm in modules)
				{
					// A second pass, so a module can rely on every other module having finished
					// GMInitialize.
					gm.GMInitializeLate();
				}
			}
		}


		protected virtual void Start()
		{
            DebugLog("Start()");
            // Start-time setup runs once per manager. It requires loaderManager to be assigned,
            // for LoaderShow below.
            if (!hasBeenInitialized)
			{
				hasBeenInitialized = true;
				
				// Modules GMStart
				foreach (GameManagerModule gm in modules)
				{
					gm.GMStart();
				}

				// Callback proc
				if (onGMStart != null)
				{
					onGMStart();
				}

				// Boot
				bootSemaphoreGroup.EnableCheck(bootMinDelay);

				// Hide loader (if it is shown previously from another level) (after starting all modules)
				loaderManager.LoaderShow(false);

				DebugLog(">>>>>>>>>>>>>>>>> Waiting for Boot Semaphores... <<<<<<<<<<<<<<<<<<<<");
			}

			CheckInternet();
		}
		#endregion

		/// <summary>
		/// Called from the group's onComplete. Modules and subscribers are told even when success
		/// is false, and a scene is opened either way.
		/// </summary>
		void BootComplete(bool success)
		{
			DebugLog(">>>>>>>>>>>>>>>>> BootComplete() <<<<<<<<<<<<<<<<<<<< Success: "+((success) ? "true" : "false"));

			// Modules GMBootComplete
			foreach (GameManagerModule gm in modules)
			{
				gm.GMBootComplete();
			}

			// Callback proc
			if (onGMBootComplete != null)
			{
				onGMBootComplete();
			}
			
			// When an autoloader exists, its previousScene is reopened. Otherwise the scene at the
			// next build index is opened, for example index 1 when this scene is at index 0; an
			// empty name only logs a warning.
			if (GameManagerAutoloader.lastInstance != null)
			{
				DebugLog("BootComplete() > Load preview scene > '"+GameManagerAutoloader.lastInstance.previousScene+"'");
				loaderManager.OpenScene(GameManagerAutoloader.lastInstance.previousScene);
			}else{
				string nextSceneName = loaderManager.NameOfSceneByBuildIndex(gameObject.scene.buildIndex + 1);
				DebugLog("BootComplete() > Load next scene > '"+nextSceneName+"'");

				if (nextSceneName.Length > 0)
				{
					loaderManager.OpenScene(nextSceneName);
				}else
				{
					DebugWarn("Next scene not found, is this scene in the build? are there scenes following it?");
				}
			}
		}

		public void Update()
		{
			// Low frequency update
			if(Time.unscaledTime >= nextLowFrequencyUpdate)
			{
				// The next tick is measured from the current time, so missed ticks are not
				// replayed. With 0.1 and a frame at 2.35, the next tick is at 2.45 or later.
				// Unscaled time keeps ticks running while PauseGame sets timeScale to 0.
				nextLowFrequencyUpdate = Time.unscaledTime + lowFrequencyTime;

				// Modules GMUpdateLowFrequency
				foreach (GameManagerModule gm in modules)
				{
					gm.GMUpdateLowFrequency();
				}

				// Callback proc
				if (onGMLowFrequencyUpdate != null)
				{
					onGMLowFrequencyUpdate();
				}
			}

			// Very low frequency update
			if(Time.unscaledTime >= nextVeryLowFrequencyUpdate)
			{
				nextVeryLowFrequencyUpdate = Time.unscaledTime + veryLowFrequencyTime;

				// Modules GMUpdateVeryLowFrequency
				foreach (GameManagerModule gm in modules)
				{
					gm.GMUpdateVeryLowFrequency();
				}

				// Callback proc
				if (onGMVeryLowFrequencyUpdate != null)
				{
					onGMVeryLowFrequencyUpdate();
				}
			}
		}

		/// <summary>
		/// Debug log regardless of debug mode
		/// </summary>
		/// <param name="msg">Message.</param>
		public void DebugLogForce(string msg)
		{
			Debug.Log("GameManager: "+msg);
		}

		/// <summary>
		/// Debug log if debugmode is on
		/// </summary>
		/// <param name="msg">Message.</param>
		public void DebugLog(string msg)
		{
			if(debugMode)
				Debug.Log("GameManager: "+msg);
		}

		public void DebugWarn(string msg)
		{
			if(debugMode)
				Debug.LogWarning("GameManager: "+msg);
		}


		/// <summary>
		/// Polls checkConnectionUrl forever. A null or empty error counts as connected, and the
		/// next poll comes 60 seconds later; any error sets the flag false and retries after 3
		/// seconds.
		/// </summary>
		IEnumerator CheckInternetConnection()
		{
			while(true)
			{
				float delayConnected = 60f;
				float delayNotConnected = 3f;

				WWW www = new WWW(checkConnectionUrl);
				yield return www;

				if(www.error != null && www.error != string.Empty)
				{
					isNetworkConnected = false;
				}else
				{
					isNetworkConnected = true;
				}
				www.Dispose();

				yield return new WaitForSecondsRealtime(isNetworkConnected ? delayConnected : delayNotConnected);
			}
		}
		
		void CheckInternet()
		{
			// Stopping by name before starting keeps a single polling loop running.
			StopCoroutine("CheckInternetConnection");
			StartCoroutine("CheckInternetConnection");
		}


		#region LECHUCK
		public bool IsLechuckApiReady()
		{
			// Ready only when the API object has been fetched and its api reports ready.
			return lechuck != null && lechuck.api.isReady();
		}
		
		public void LoadLechuckAPI()
		{
			// The instance is fetched and configured only once; later calls keep the existing
			// object.
			if(lechuck == null)
			{
				lechuck = LeChuckAPI.getInstance();
				lechuck.api.getDemoUserInSimulationMode = false;
				if (debugMode)
				{
					lechuck.api.debug = true;
					lechuck.api.debugMethodCalls = true;
					Debug.Log("Waiting for LeChuck API onReady event...");
				}
			}
		}
		#endregion
		
		/// <summary>
		/// Called to pause game, showing popup or other things
		/// </summary>
		public void PauseGame()
		{
			// Scaled time stops, and all audio is silenced through the listener volume.
			Time.timeScale = 0;
			audioManager.TempMute(true);
			Debug.Log("Paused and muted");
		}

		/// <summary>
		/// Called to unpause game
		/// </summary>
		/// <param name="previousTimeScale">Time scale to restore.</param>
		public void UnpauseGame(float previousTimeScale = 1f)
		{	
			Debug.Log("Unpause called");
			// The caller must pass the scale that was in effect before pausing, or it is reset to
			// 1.
			Time.timeScale = previousTimeScale;
			Debug.Log("TimeScale set");
			audioManager.TempMute(false);
			Debug.Log("Un-Paused and un-muted");
		}
	}
}
