/*
 * Fill bar that eases its image toward amountPercent each frame and drives an Animator through the
 * completed, failed and available bools. Other code sets amountPercent and calls DoShow, DoFail or
 * DoComplete; whichever of DoFail or DoComplete comes first sticks until DoReset. Start records
 * the image's initial fill as the bar's floor.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;
using com.lantavik.tools;

namespace com.lantavik.travelchef
{
	public class TCGameNutrientsBar : MonoBehaviour
	{
        public int fillSpeed = 5;
		public Image barImage;
		public int amountPercent = 0;

		public UnityEvent onShow;
		public UnityEvent onReset;
        public UnityEvent onComplete;
        protected float startFill = 0f;
		protected float targetFill = 0f;
        protected bool available = false;
        protected bool failed = true;
        protected bool completed = false;
		protected Animator animator;

		private void Start() 
		{
			animator = GetComponent<Animator>();
			startFill = barImage.fillAmount;
			DoReset();
		}

		public void DoReset()
		{
			barImage.fillAmount = startFill;
			available = false;
			completed = false;
            failed = true;
			targetFill = 0f;
			amountPercent = 0;
			if(onReset!=null)
                onReset.Invoke();
		}

		public void DoShow()
		{
			available = true;
			if(onShow!=null)
                onShow.Invoke();
		}

        public void DoFail()
        {
            if(!completed)
            {
                completed = true;
                failed = true;
			    if(onComplete!=null)
                    onComplete.Invoke();
            }
        }

        public void DoComplete()
        {
            if(!completed)
            {
                completed = true;
                failed = false;
			    if(onComplete!=null)
                    onComplete.Invoke();
            }
        }

		private void Update()
		{
			animator.SetBool("completed", completed);
			animator.SetBool("failed", failed);
            animator.SetBool("available", available);

			if(!completed)
			{
				// Eases with unscaled time, so it still moves while Time.timeScale is 0; with
				// fillSpeed 5 at 60 fps each frame closes about 8% of the remaining gap.
				targetFill = Mathf.Lerp (targetFill, (float)amountPercent/100f, Time.unscaledDeltaTime*fillSpeed);
				// Maps progress onto the range above the floor: with startFill 0.2 and targetFill
				// 0.5 the image shows 0.2 + 0.5 × 0.8 = 0.6.
				barImage.fillAmount = (targetFill*(1f-startFill))+startFill;
				// Lerp never lands exactly on its target, so 0.999 is the cutoff; only an
				// amountPercent of about 100 or more gets there, and reaching it counts as
				// success.
				if(targetFill>=0.999f)
				{
					barImage.fillAmount = 1f;
					DoComplete();
				}
			}
		}
	}
}
