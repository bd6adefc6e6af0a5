/*
 * Plays the intro as a sequence of scene animators, unless the player has already seen it.
 * ShowNext fires the parent animator's showNext trigger. An "ended" animation event calls
 * PlayNext, which starts the current scene's animator and moves on to the next one. When the list
 * runs out, the current animator becomes null, so the following ShowNext calls EndIntro, which
 * marks the intro as viewed and opens the TC4Play scene.
 */
using UnityEngine;
using DG.Tweening;

namespace com.lantavik.travelchef
{
    public class TCIntro : MonoBehaviour
    {
        [Header("REFERENCES ----------------------")]
        public Animator[] introAnimators;

        [Header("DO NOT SET ----------------------")]
        private int currentIntroSceneIdx;
        private TravelChefGameManager gameManager;
        private Animator animatorParent;
        private Animator currentAnimator;

        public bool debugStart = false;

        void Awake()
        {
            gameManager = TravelChefGameManager.instance;
            animatorParent = GetComponent<Animator>();
            currentIntroSceneIdx = 0;
        }

        private void Start()
        {
            gameManager.audioManager.PlayThemeInChannel("introMusic", 0);

            // A viewed intro is skipped: the play scene opens and no intro scene plays.
            if (gameManager.GetPlayerPrefs().introViewed)
            {
                EndIntro();
                return;
            }

            ResetAnimators();
            PlayIntro();
        }

        /// <summary>
        /// Advances only while another entry exists; with three animators, index 2 returns null and
        /// the index stays at 2.
        /// </summary>
        private Animator GetNextSceneAnimator()
        {
            if (currentIntroSceneIdx + 1 < introAnimators.Length)
            {
                currentIntroSceneIdx++;

                return introAnimators[currentIntroSceneIdx];
            }
            else
            {
                return null;
            }
        }

        private Animator GetCurrentSceneAnimator()
        {
            return introAnimators[currentIntroSceneIdx];
        }

        private void Update()
        {
            // Inspector toggle that replays the intro; it resets itself, so each setting fires a
            // single replay.
            if (debugStart)
            {
                debugStart = false;
                PlayIntro();
            }
        }

        private void ResetAnimators()
        {
            foreach (var animator in introAnimators)
            {
                // Rebind returns each animator to its default state before Idle plays, so a replay
                // does not continue from the previous run's state.
                animator.Rebind();
                animator.Play("Idle");
            }

            animatorParent.Rebind();
            animatorParent.Play("Start");
        }

        private void PlayNext()
        {
            if (currentAnimator != null)
            {
                currentAnimator.SetTrigger("start");
                currentAnimator = GetNextSceneAnimator();
            }
        }

        public void PlayIntro()
        {
            // The index must be reset before reading scene 0, since a previous run leaves it at
            // the last entry.
            ResetAnimators();
            currentIntroSceneIdx = 0;
            currentAnimator = GetCurrentSceneAnimator();
            ShowNext();
        }

        public void EndIntro()
        {
            gameManager.GetPlayerPrefs().introViewed = true;
            gameManager.loaderManager.OpenScene("TC4Play");
        }

        public void AnimationEvent(string eventName)
        {
            if (eventName == "ended")
            {
                PlayNext();
            }
        }

        public void ShowNext()
        {
            if (currentAnimator != null)
            {
                animatorParent.SetTrigger("showNext");
            }
            else
            {
                EndIntro();
            }
        }
    }
}
