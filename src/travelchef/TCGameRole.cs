/*
 * Base component for what a TCGameItem does in gameplay, tagged by roleType; the virtual hooks are
 * empty here for subclasses to override, and debug state and start status come from the linked
 * item.
 */
using UnityEngine;
using com.lantavik.tools.animation;
using Sirenix.OdinInspector;

namespace com.lantavik.travelchef
{
	[RequireComponent(typeof(TCGameItem))]
    public class TCGameRole : MonoBehaviour 
    {
        public enum RoleType
        {
			None,
			Scenery,
			Consumer,
			Producer,
			Food
        }

        [HideInInspector]
        public RoleType roleType = RoleType.None;

        #region REFERENCES
        [TabGroup("DoNotSet", false, 10)]
        public TCGameItem gameItem;
        [TabGroup("DoNotSet", false, 10)]
        public GamePlayManager gameplayManager;
        [TabGroup("OptRefs", false, 10)]
        public AnimatorTools animatorTools;
        #endregion

        /// <summary>
        /// Also borrows the item's animatorTools when none was set on this component, so an
        /// explicitly assigned one is kept.
        /// </summary>
        public void SetGameItem(TCGameItem gameItem)
        {
            this.gameItem = gameItem;
            if(animatorTools == null)
                animatorTools = gameItem.animatorTools;
        }

        /// <summary>
        /// Reports false until SetGameItem or the inspector has linked an item.
        /// </summary>
        public bool debugMode
        {
            get
            {
                if(gameItem != null)
                    return gameItem.debugMode;
                else
                    return false;
            }
        }
		public bool HasStarted()
		{
			if(gameItem != null)
                return gameItem.HasStarted();
			else
				return false;
		}

		protected virtual void Start()
        {
            gameplayManager = GamePlayManager.instance;
        }

		public virtual void OnGameStart()
		{
			
		}

		public virtual void OnGamePlaySimulation()
		{
			
		}

		public virtual void OnGameEndSimulationStart()
		{
			
		}

		public virtual void OnGameEndSimulation()
		{
			
		}

		public virtual void OnSimulationCollision(Collision2D collision)
		{
			
		}

		public virtual void OnAnimatorClipChange(string clipName)
		{
			
		}

		/// <summary>
		/// Unlike debugMode, this reads gameItem directly, so calling it before an item is linked
		/// throws a NullReferenceException.
		/// </summary>
		public void Log(string msg)
        {
            if(gameItem.debugMode)
                gameItem.Log("TCGameRole '" + roleType + "': " + msg);
        }
    }
}
