using UnityEngine;

namespace com.lantavik.ui{
	/// <summary>
	/// Base of a modal's content script: Initialize runs each time the GenericModal on this object
	/// (or a parent) starts opening, so the content is bound and refreshed on every open.
	/// </summary>
	public class GenericModalInitializer : MonoBehaviour
    {
		// Looked up in Awake, so the GenericModal must be on the object before this wakes.
		protected void Awake()
		{
			GenericModal modal = GetComponentInParent<GenericModal>();
			if (modal != null)
			{
				modal.onOpenStart.AddListener(Initialize);
			}
		}

		public virtual void Initialize()
        {
		}
    }
}
