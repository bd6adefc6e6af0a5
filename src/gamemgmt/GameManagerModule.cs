/*
 * Base class for the components GameManager drives. The manager calls GMInitialize,
 * GMInitializeLate and GMStart in that order, then GMBootComplete, then the two periodic updates.
 * Only GMInitialize has behaviour here: it stores the manager and the boot group. An override must
 * call the base method, or both fields stay null.
 */
using UnityEngine;

namespace com.lantavik.gamemgmt
{
	/// <summary>
	/// Game manager module.
	/// Common class for any game module.
	/// </summary>
	public class GameManagerModule : MonoBehaviour 
	{
		//DEBUG
		[Header("GameManagerModule ---------------")]
		public bool debugMode = false;
		
		[HideInInspector]
		[System.NonSerialized]
		public GameManager gameManager;
		[HideInInspector]
		[System.NonSerialized]
		protected SemaphoreGroup bootSemaphoreGroup;
		[HideInInspector]
		[System.NonSerialized]
		protected Semaphore bootSemaphore;
		[HideInInspector]
		[System.NonSerialized]
		protected string moduleTag = string.Empty;

		#region Abstract implementation of GameManager
		public virtual void GMInitialize(GameManager gameManager)
		{
			this.gameManager = gameManager;
			// The group is read here because GameManager creates it before calling GMInitialize.
			bootSemaphoreGroup = gameManager.bootSemaphoreGroup;
		}
		
		public virtual void GMInitializeLate()
		{
		}

		/// <summary>
		/// Called after Gamemanager start
		/// </summary>
		public virtual void GMStart()
		{
		}

		public virtual void GMBootComplete()
		{
		}

		public virtual void GMUpdateLowFrequency()
		{
		}

		public virtual void GMUpdateVeryLowFrequency()
		{
		}
		#endregion


		#region Utils
		public void DebugLog(string msg)
		{
			if(debugMode){
				// With an empty moduleTag, "hi" at time 12.5 prints "GameManagerModule : hi
				// t12.5".
				Debug.Log(string.Format("{0} {1}: {2} t{3}", "GameManagerModule", moduleTag, msg, Time.unscaledTime));
			}
		}
		#endregion
	}
}
