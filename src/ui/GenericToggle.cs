/*
 * A two-state UI switch that shows either rectOn or rectOff and drives an optional Animator.
 * DoSwitchOn and DoSwitchOff change isOn only when the state differs and the toggle is
 * interactable; they then set the animator bool and fire their event. DoToggle picks one of them
 * and always fires onToggle. Start runs Awake, finds the Animator, and calls ResetToggle to show
 * the right rect and snap the animator to the matching state. In the editor, Update pushes
 * inspector values every frame.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace com.lantavik.ui{
	public class GenericToggle : MonoBehaviour
    {
		[Header("Debug -----------------------")]
		public bool debugMode = false;

		[Header("Settings -----------------------")]
		[SerializeField] protected bool isOn = false;
		[SerializeField] protected bool isInteractable = true;

		[Header("Events -----------------------")]
		[SerializeField] public UnityEvent onToggle;
		[SerializeField] public UnityEvent onSwitchOn;
		[SerializeField] public UnityEvent onSwitchOff;

		[Header("References -----------------------")]
		public RectTransform rectOn;
		public RectTransform rectOff;

		[Header("Animation -----------------------")]
		public float animationSpeed = 1;
		public string animatorOnParameter = "isOn";
		public string animatorInteractableParameter = "isInteractable";
		public string animatorOnState = "open";
		public string animatorOffState = "close";

		[Header("Do not set -----------------------")]
		private bool started = false;
		private bool awake = false;
		private Animator animator;
		private CanvasGroup rectOnCanvas;
		private CanvasGroup rectOffCanvas;

		private void Update()
		{
			// Application.isEditor is true during play mode in the editor, so inspector changes
			// take effect live there.
			if (isActiveAndEnabled && Application.isEditor)
			{
				SetInteractable(isInteractable);

				if(animator != null)
                {
					animator.SetBool(animatorOnParameter, isOn);
				}
			}
		}

		protected void Awake()
		{
			if (awake)
			{
				return;
			}
			// rectOn and rectOff must be assigned; their CanvasGroups are optional.
			rectOnCanvas = rectOn.GetComponent<CanvasGroup>();
			rectOffCanvas = rectOff.GetComponent<CanvasGroup>();

			awake = true;
		}

		// Start is called before the first frame update
		protected void Start()
        {
            // Because of the guard, this call does nothing if Unity has already run Awake.
            Awake();

			animator = GetComponent<Animator>();

			ResetToggle();

			if (animator != null)
			{
				animator.Update(0);
			}

			started = true;
		}

		public bool IsOn()
		{
			return isOn;
		}

		protected void OnEnable()
		{
			// On the first enable, Start has not run yet and ResetToggle sets the state there.
			if (started)
			{
				SetAnimationState();
			}
		}

		void DebugMsg(string msg)
        {
			if (debugMode)
			{
				Debug.Log("Toggle (" + gameObject.name + "): " + msg);
			}
        }

		public void DoSwitchOn()
        {
			if (isOn || !isInteractable) return;
			isOn = true;

			if (animator != null)
			{
				animator.SetBool(animatorOnParameter, isOn);
			}

			if (onSwitchOn != null)
			{
				onSwitchOn.Invoke();
			}
		}

		public void DoSwitchOff()
        {
			if (!isOn || !isInteractable) return;
			isOn = false;

			if (animator != null)
			{
				animator.SetBool(animatorOnParameter, isOn);
			}

			if (onSwitchOff != null)
			{
				onSwitchOff.Invoke();
			}
		}

		public void DoToggle()
        {

			if (isOn)
			{
				DoSwitchOff();
			}
            else
            {
				DoSwitchOn();
			}

			// onToggle fires even when the switch call returned early; for example, a toggle that
			// is not interactable leaves isOn unchanged and still raises onToggle.
			if (onToggle != null)
			{
				onToggle.Invoke();
			}
		}

		public void SetInteractable(bool interactable)
        {
			isInteractable = interactable;

			// The animator parameter is set only in play mode, but the CanvasGroups are updated
			// either way.
			if (Application.isPlaying && animator != null)
			{
				animator.SetBool(animatorInteractableParameter, isInteractable);
			}

			if(gameObject.GetComponent<CanvasGroup>() != null)
            {
				gameObject.GetComponent<CanvasGroup>().interactable = interactable;
            }

			if(rectOnCanvas != null)
            {
				rectOnCanvas.interactable = interactable;
            }

			if (rectOffCanvas != null)
			{
				rectOffCanvas.interactable = interactable;
			}
		}

		public void ResetToggle()
        {
			if (Application.isPlaying)
			{
				DebugMsg("ResetToggle");
				ApplySettings();

				if (animator != null)
				{
					animator.speed = animationSpeed;
					animator.SetBool(animatorOnParameter, isOn);
				}
				// ApplySettings has already shown the right rect; this snaps the animator to the
				// matching state.
				SetAnimationState();
			}
			else
			{
				DebugMsg("ResetToggle can only be called on Play mode");
			}
		}

		private void SetAnimationState()
		{
			if (animator != null)
			{
				animator.SetBool(animatorOnParameter, isOn);
				animator.SetBool(animatorInteractableParameter, isInteractable);

				if (isOn)
				{
					DebugMsg("Instant on");
					//Make sure we switch to the proper animator state instantly
					animator.Play(animatorOnState);
					// Update with deltaTime applies the played state within this frame.
					animator.Update(Time.deltaTime);
				}
				else
				{
					animator.Play(animatorOffState);
					animator.Update(Time.deltaTime);
				}
			}
		}

		[ContextMenu("ApplySettings")]
		public void ApplySettings()
        {
			// Awake is called here so the CanvasGroup references exist even when ApplySettings is
			// run from the context menu.
			Awake();

			//Activate or deactivate rects
			if (isOn)
			{
				rectOn.gameObject.SetActive(true);
				rectOff.gameObject.SetActive(false);
			}
			else
			{
				rectOn.gameObject.SetActive(false);
				rectOff.gameObject.SetActive(true);
			}

			SetInteractable(isInteractable);
		}
		

    }
}
