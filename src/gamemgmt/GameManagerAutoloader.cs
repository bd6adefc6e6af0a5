using UnityEngine;
using UnityEngine.SceneManagement;

namespace com.lantavik.gamemgmt
{
    /// <summary>
    /// Game manager autoloader.
    /// Class GameManagerAutoloader
    /// Script designed for level design, to autoload the GameManager scene.
    /// This class is unity suggestion for autoloading, to avoid manual load of scenes
    /// https://unity3d.com/es/learn/tutorials/projects/multiplayer-pong-tutorial/game-manager?playlist=55891
    /// </summary>
    public class GameManagerAutoloader : MonoBehaviour 
	{
		[Header("Settings --------")]
		public string autoloadScene; // Scene to autoload
		public bool debugMode;

		[Header("DO NOT SET --------")]
		public string previousScene;
		public static GameManagerAutoloader lastInstance;
		/// <summary>
		/// A newer autoloader replaces the older one, so lastInstance is always the most recent.
		/// </summary>
		void Awake ()
		{
			// Singleton
			if (lastInstance != null)
			{
				DebugLog("GameManagerAutoloader instance already present on scene, destroying it...");
				DestroyImmediate(lastInstance.gameObject);
			}

			// Do not destroy this prefab if another scene is loaded manually before, so we can load the previous scene later
			lastInstance = this;
			// Kept across the Single load so BootComplete can still read previousScene.
			DontDestroyOnLoad(lastInstance);

			LoadBootScene();
		}

		void LoadBootScene()
		{
			// Read before loading, because the Single load replaces the active scene.
			previousScene = SceneManager.GetActiveScene().name;

			// Load others scene if neccesary
			if (autoloadScene != null && autoloadScene.Length > 0)
			{
				// If the boot scene is already open, nothing loads and the current scene stays
				// active.
				if (!SceneManager.GetSceneByName(autoloadScene).isLoaded)
				{
					DebugLog("Scene autoload '"+autoloadScene+"' found, autoloading it");
					SceneManager.LoadScene(autoloadScene, LoadSceneMode.Single);
				}else
				{
					DebugLog("Scene autoload '"+autoloadScene+"' already loaded, ignoring it");
				}

			}else
			{
				DebugLog("No autoloadscene required, ignoring it");
			}
		}


		/// <summary>
		/// Logs the message with the debugging messages
		/// </summary>
		/// <param name="msg">Message.</param>
		public void DebugLog(string msg)
		{
			if(debugMode)
			{
				Debug.Log("GameManagerAutoloader: "+msg);
			}
		}
	}
}
