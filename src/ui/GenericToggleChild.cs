/*
 * Forwards switch calls and state queries to the nearest GenericToggle, found once in Awake, so
 * nested UI elements can drive it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace com.lantavik.ui{
	public class GenericToggleChild : MonoBehaviour
    {
		[Header("Debug -----------------------")]
		public bool debugMode = false;

		[Header("Do not set -----------------------")]
		private GenericToggle genericToggle;

		protected void Awake()
		{
			// GetComponentInParent checks this object first, then its ancestors; a GenericToggle
			// must exist on one of them before the methods below are called.
			genericToggle = gameObject.GetComponentInParent<GenericToggle>();
		}

		void DebugMsg(string msg)
        {
			if (debugMode)
			{
				Debug.Log("GenericToggleChild (" + gameObject.name + "): " + msg);
			}
        }

		public void DoSwitchOn()
        {
			genericToggle.DoSwitchOn();
		}

		public void DoSwitchOff()
        {
			genericToggle.DoSwitchOff();
		}

		public void DoToggle()
        {
			genericToggle.DoToggle();
		}

		public bool IsOn()
		{
			return genericToggle.IsOn();
		}
		

    }
}
