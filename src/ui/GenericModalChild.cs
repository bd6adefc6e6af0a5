using UnityEngine;
using UnityEngine.Events;

namespace com.lantavik.ui{
	/// <summary>
	/// Lets an object inside a GenericModal follow the modal's steps. The modal collects these
	/// (inactive ones too) when it wakes and calls the triggers as it opens and closes; each one
	/// raises its event.
	/// </summary>
	public class GenericModalChild : MonoBehaviour
    {
		[Header("Debug -----------------------")]
		public bool debugMode = false;

		[Header("Events -----------------------")]
		[SerializeField] public UnityEvent onOpenStart;
		[SerializeField] public UnityEvent onOpenComplete;
		[SerializeField] public UnityEvent onCloseStart;
		[SerializeField] public UnityEvent onCloseComplete;

		void DebugMsg(string msg)
        {
			if (debugMode)
			{
				Debug.Log("GenericModalChild (" + gameObject.name + "): " + msg);
			}
        }

		public virtual void TriggerOpenStart()
        {
			DebugMsg("OpenStart");
			if (onOpenStart != null)
			{
				onOpenStart.Invoke();
			}
		}

		public virtual void TriggerOpenComplete()
        {
			DebugMsg("OpenComplete");
			if (onOpenComplete != null)
			{
				onOpenComplete.Invoke();
			}
		}

		public virtual void TriggerCloseStart()
        {
			DebugMsg("CloseStart");
			if (onCloseStart != null)
			{
				onCloseStart.Invoke();
			}
		}

		public virtual void TriggerCloseComplete()
        {
			DebugMsg("CloseComplete");
			if (onCloseComplete != null)
			{
				onCloseComplete.Invoke();
			}
		}
    }
}
