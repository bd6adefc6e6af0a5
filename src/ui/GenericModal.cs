/*
 * Runs an Animator-driven modal with open and close transitions. ModalOpen sets isOpen and
 * isTransitioning, sets the animator bool, swaps Time.timeScale for the modal's own value and
 * fires start events. The animation must then call AnimationEvent with "openComplete" or
 * "closeComplete" to clear isTransitioning, run the pending callback and fire the complete events;
 * timeScale is restored on close. While a transition runs, open and close requests are refused
 * with false. GenericModalChild components below it get the same notifications, and linked modals
 * hide this one through the invisibility parameter while they are open.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace com.lantavik.ui{
	public class GenericModal : MonoBehaviour
    {
		[Header("Debug -----------------------")]
		public bool debugMode = false;

		[Header("Settings -----------------------")]
		public bool canBeClosed = true;
		public bool closeOnEsc = true;
		public string uid = "";
		public bool isOpen = false;
		public float timeScale = 0;

		[Header("Visual Settings -----------------------")]
		public bool sampleButtonAvailable = true;
		public bool sampleContentAvailable = true;
		public float animationSpeed = 1;

		[Header("LinkedModals (they'll trigger invisibility) -----------------------")]
		public List<GenericModal> linkedGenericModals;

		[Header("References -----------------------")]
		public RectTransform rectContainer;
		public RectTransform rectSampleButton;
		public RectTransform rectSampleContent;

		[Header("Animation -----------------------")]
		public string animatorOpenParameter = "isOpen";
		public string animatorInvisibleParameter = "isInvisible";
		public string animatorOpenState = "open";
		public string animatorCloseState = "close";
		/// <summary>
		/// Captured on each successful open and written back to Time.timeScale at closeComplete.
		/// </summary>
		public float previousTimeScale = 1;

		[Header("Events -----------------------")]
		[SerializeField] public UnityEvent onOpenStart;
		[SerializeField] public UnityEvent onOpenComplete;
		[SerializeField] public UnityEvent onCloseStart;
		[SerializeField] public UnityEvent onCloseComplete;

		[Header("Actions -----------------------")]
		[SerializeField] public UnityEvent onActionPositive1;
		[SerializeField] public UnityEvent onActionPositive2;
		[SerializeField] public UnityEvent onActionPositive3;
		[SerializeField] public UnityEvent onActionNegative1;
		[SerializeField] public UnityEvent onActionNegative2;
		[SerializeField] public UnityEvent onActionNegative3;

		[Header("Do not set -----------------------")]
		public bool isTransitioning = false;
		public bool isInvisible = false;

		private Animator animator;
		/// <summary>
		/// temporaryOnComplete is called with true when the current open or close finishes.
		/// temporaryOnCompleteClose is given at open but runs only at closeComplete.
		/// </summary>
		private UnityAction<bool> temporaryOnComplete;
		private UnityAction<bool> temporaryOnCompleteClose;
		private GenericModalChild[] genericModalChildren;

		private bool started = false;
		/// <summary>
		/// The awake guard lets OnEnable call Awake without repeating its setup.
		/// </summary>
		private bool awake = false;

		private void Awake()
		{
			if (awake)
			{
				return;
			}
			awake = true;

			animator = GetComponent<Animator>();

			// Passing true also finds children on inactive objects, such as a hidden container.
			genericModalChildren = GetComponentsInChildren<GenericModalChild>(true);

			isTransitioning = false;

		}

		// Start is called before the first frame update
		protected void Start()
        {
			started = true;

			isTransitioning = false;

			ResetModal();

			// Update(0) applies the state chosen by SetAnimationState without advancing animation
			// time.
			animator.Update(0);

			// ResetModal has already subscribed the inspector entries, so their listeners remain
			// even though the list now starts empty.
			linkedGenericModals = new List<GenericModal>();
		}

		protected void OnEnable()
		{
			Awake();

			// On the first enable, Start has not run yet and ResetModal sets the state there;
			// later re-enables snap the animator to isOpen.
			if (started)
			{
				SetAnimationState();
			}
		}

        private void Update()
		{
			// Escape closes only when the modal is open, idle, allowed to close and closeOnEsc is
			// set.
			if(isOpen && !isTransitioning && closeOnEsc && canBeClosed && Input.GetKeyUp(KeyCode.Escape))
            {
				ModalClose();
            }
		}

		void DebugMsg(string msg)
        {
			if (debugMode)
			{
				Debug.Log("Modal (" + gameObject.name + "): " + msg);
			}
        }


		[ContextMenu("OpenModal")]
		public void DoModalOpen()
        {
			ModalOpen();
		}

		public bool ModalOpen()
        {
			return ModalOpen(null);
		}

		public bool ModalOpen(UnityAction<bool> onComplete, UnityAction<bool> onCompleteClose = null)
        {
			// A refused open tells the new callback false and returns false.
			if (isOpen || isTransitioning)
            {
				if (onComplete != null)
                {
					onComplete.Invoke(false);
				}

				DebugMsg("Open -> Cannot open");
				return false;
            }
            else
            {
				// Kept only for an open that goes ahead, so a refused call leaves the pending
				// callbacks of the first caller in place.
				temporaryOnComplete = onComplete;
				temporaryOnCompleteClose = onCompleteClose;

				DebugMsg("Open -> Will open. TimeScale: " + Time.timeScale);
				animator.speed = animationSpeed;

				// With the default timeScale of 0, a game running at 1 stays paused until
				// closeComplete restores 1.
				previousTimeScale = Time.timeScale;
				Time.timeScale = timeScale;

				isTransitioning = true;

				isOpen = true;
				animator.SetBool(animatorOpenParameter, isOpen);

				if (onOpenStart != null)
                {
					onOpenStart.Invoke();
				}

				foreach(GenericModalChild genericModalChild in genericModalChildren)
                {
					genericModalChild.TriggerOpenStart();
				}

				return true;
            }
		}

		public void AddLinkedModal(GenericModal modal)
        {
			// This modal turns invisible when the linked one starts opening and visible again when
			// it starts closing.
			modal.onOpenStart.AddListener(MakeInvisible);
			modal.onCloseStart.AddListener(MakeVisible);
			linkedGenericModals.Add(modal);
        }

		public void AnimationEvent(string eventName)
        {
			DebugMsg("AnimationEvent -> " + eventName + " (isOpen? " +(isOpen?"true":"false") + ")");

			// Both completions share this step; the one-shot callback is cleared so it cannot run
			// twice.
			if (eventName == "openComplete" || eventName == "closeComplete")
            {
				if(temporaryOnComplete != null)
                {
					temporaryOnComplete.Invoke(true);
					temporaryOnComplete = null;
                }

				isTransitioning = false;
			}

			if (eventName == "openComplete")
			{
				
				if (onOpenComplete != null)
				{
					onOpenComplete.Invoke();
				}

				foreach (GenericModalChild genericModalChild in genericModalChildren)
				{
					genericModalChild.TriggerOpenComplete();
				}
			}

			if (eventName == "closeComplete")
			{
				if (onCloseComplete != null)
				{
					onCloseComplete.Invoke();
				}

				foreach (GenericModalChild genericModalChild in genericModalChildren)
				{
					genericModalChild.TriggerCloseComplete();
				}

				//Set timescale back to the previous value
				Time.timeScale = previousTimeScale;
				DebugMsg("Close complete. TimeScale: " + Time.timeScale);

				// The close callback runs after timeScale has been restored.
				if(temporaryOnCompleteClose != null)
                {
					temporaryOnCompleteClose.Invoke(true);
					temporaryOnCompleteClose = null;
				}
				
			}
		}

		[ContextMenu("CloseModal")]
		public void DoModalClose()
        {
			// ModalClose itself does not check canBeClosed, so DoModalCloseForced and direct calls
			// close regardless of it.
			if (canBeClosed)
			{
				ModalClose();
			}
			else
			{
				DebugMsg("Cannot be closed, please use DoModalCloseForced to close");
			}
			
		}

		[ContextMenu("CloseModalForced")]
		public void DoModalCloseForced()
        {
			ModalClose();
		}

        public bool ModalClose()
        {
			return ModalClose(null);
        }

        /// <summary>
        /// When the close is refused, the new callback is told false and not kept, so a pending
        /// open callback stays.
        /// </summary>
        public bool ModalClose(UnityAction<bool> onComplete)
        {
			if (!isOpen || isTransitioning)
            {
				if (onComplete != null)
				{
					onComplete.Invoke(false);
				}

				DebugMsg("Close -> Cannot close. It's not open or it's currently transitioning.");
				return false;
            }
            else
            {
				// Only the open/close callback is replaced; temporaryOnCompleteClose from the open
				// is kept for closeComplete.
				temporaryOnComplete = onComplete;

				DebugMsg("Open -> Will close");
				isTransitioning = true;

				isOpen = false;
				animator.SetBool(animatorOpenParameter, isOpen);

				if(onCloseStart != null)
                {
					onCloseStart.Invoke();
				}

				foreach (GenericModalChild genericModalChild in genericModalChildren)
				{
					genericModalChild.TriggerCloseStart();
				}

				return true;
			}
		}

		/// <summary>
		/// Each action method only relays to its inspector event, so buttons can be wired to it.
		/// </summary>
		public void DoModalActionPositive1()
        {
			DebugMsg("ActionPositive1");
			if (onActionPositive1 != null)
			{
				onActionPositive1.Invoke();
			}
		}

		public void DoModalActionPositive2()
		{
			DebugMsg("ActionPositive2");
			if (onActionPositive2 != null)
			{
				onActionPositive2.Invoke();
			}
		}

		public void DoModalActionPositive3()
		{
			DebugMsg("ActionPositive3");
			if (onActionPositive3 != null)
			{
				onActionPositive3.Invoke();
			}
		}

		public void DoModalActionNegative1()
		{
			DebugMsg("ActionNegative1");
			if (onActionNegative1 != null)
			{
				onActionNegative1.Invoke();
			}
		}

		public void DoModalActionNegative2()
		{
			DebugMsg("ActionNegative2");
			if (onActionNegative2 != null)
			{
				onActionNegative2.Invoke();
			}
		}

		public void DoModalActionNegative3()
		{
			DebugMsg("ActionNegative3");
			if (onActionNegative3 != null)
			{
				onActionNegative3.Invoke();
			}
		}



		public void MakeVisible()
        {
			isInvisible = false;
			animator.SetBool(animatorInvisibleParameter, isInvisible);
		}

		public void MakeInvisible()
        {
			isInvisible = true;
			animator.SetBool(animatorInvisibleParameter, isInvisible);
		}

		public void ResetModal()
        {
			// Outside play mode nothing is changed; the call only logs.
			if (Application.isPlaying)
			{
				DebugMsg("ResetModal");
				isTransitioning = false;
				isInvisible = false;
				// ApplySettings runs first because it can set sampleButtonAvailable to false,
				// which leads to the destroy below.
				ApplySettings();
				animator.speed = animationSpeed;

				animator.SetBool(animatorOpenParameter, isOpen);

				if(linkedGenericModals != null)
                {
					for(int i = 0; i < linkedGenericModals.Count; i++)
                    {
						linkedGenericModals[i].onOpenStart.AddListener(MakeInvisible);
						linkedGenericModals[i].onCloseStart.AddListener(MakeVisible);
					}
                }


				SetAnimationState();

				// The sample objects are destroyed rather than hidden; ApplySettings then finds
				// the references null and skips them.
				if (!sampleButtonAvailable)
				{
					if (rectSampleButton != null)
					{
						Destroy(rectSampleButton.gameObject);
					}
				}

				if (!sampleContentAvailable)
				{
					if (rectSampleContent != null)
					{
						Destroy(rectSampleContent.gameObject);
					}
				}
			}
            else
            {
				DebugMsg("ResetModal can only be called on Play mode");
			}
		}

		private void SetAnimationState()
        {
			animator.SetBool(animatorOpenParameter, isOpen);

			// An instant open fires its events from a coroutine rather than from animation events,
			// and isTransitioning is not set.
			if (isOpen)
			{
				//Trigger open start & complete listeners
				DebugMsg("Instant open -> Triggering openStart & openComplete listeners");
				animator.Play(animatorOpenState);
				animator.Update(Time.deltaTime);

				// The coroutine is started by name, so the string must match the method name.
				StartCoroutine("InstantOpenStartCoroutine");
			}
			else
			{
				//Make sure we switch to the proper animator state instantly
				animator.Play(animatorCloseState);
				animator.Update(Time.deltaTime);
			}
		}

		private IEnumerator InstantOpenStartCoroutine()
        {
			// Start events fire at the end of the current frame and complete events at the end of
			// the next one.
			yield return new WaitForEndOfFrame();

			if (onOpenStart != null)
			{
				onOpenStart.Invoke();
			}

			foreach (GenericModalChild genericModalChild in genericModalChildren)
			{
				genericModalChild.TriggerOpenStart();
			}

			yield return new WaitForEndOfFrame();
			
			if (onOpenComplete != null)
			{
				onOpenComplete.Invoke();
			}

			foreach (GenericModalChild genericModalChild in genericModalChildren)
			{
				genericModalChild.TriggerOpenComplete();
			}
		}

		[ContextMenu("ApplySettings")]
		public void ApplySettings()
        {

			//Activate or deactivate rect
			if (isOpen)
			{
				// The container is active only while the modal is open.
				rectContainer.gameObject.SetActive(true);
			}
			else
			{
				rectContainer.gameObject.SetActive(false);
			}

			//SampleButton visibility
			if (!canBeClosed)
			{
				// A modal that cannot be closed keeps its sample button off from here on, because
				// the flag itself is changed.
				sampleButtonAvailable = false;
			}
			if (rectSampleButton != null)
			{
				rectSampleButton.gameObject.SetActive(sampleButtonAvailable);
			}
			

            //SampleConten visibility
            if (rectSampleContent != null)
            {
                rectSampleContent.gameObject.SetActive(sampleContentAvailable);
            }
			
		}
		

    }
}
