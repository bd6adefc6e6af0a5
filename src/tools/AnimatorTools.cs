using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace com.lantavik.tools.animation
{
    /// <summary>
    /// Plays the Animator of this object by clip name and follows its current clip. onClipChange
    /// tells when the clip changes (a Play here, or a transition of the controller), and the
    /// callbacks given to OnClipEnd run once each time their clip reaches its end. A clip the
    /// controller leaves by itself before the end was seen counts as ended.
    /// </summary>
    public class AnimatorTools : MonoBehaviour
    {
        [Header("AnimatorTools ---------------")]
        public bool debugMode = false;

        [Header("DO NOT SET ---------------")]
        public string currentClip = string.Empty;

        [System.NonSerialized]
        public UnityAction<string> onClipChange;

        private UnityEngine.Animator animator;
        private Dictionary<string, UnityAction> clipEndCallbacks = new Dictionary<string, UnityAction>();
        private bool currentClipEnded = false;
        // Set by Play until the animator reports the clip played, since Unity applies Play on its
        // next evaluation.
        private bool waitingForPlay = false;

        public UnityEngine.Animator Animator()
        {
            if (animator == null)
            {
                animator = GetComponent<UnityEngine.Animator>();
            }
            return animator;
        }

        void Start()
        {
            if (currentClip.Length == 0 && !waitingForPlay)
            {
                currentClip = AnimatorClipName();
            }
        }

        public void Play(string clip)
        {
            // Playing the clip already current goes on from where it is, as Animator.Play does.
            Animator().Play(clip);
            SetPlayedClip(clip, clip != currentClip);
        }

        public void Play(string clip, float normalizedTime)
        {
            Animator().Play(clip, 0, normalizedTime);
            SetPlayedClip(clip, true);
        }

        public void RewindAndPlay(string clip)
        {
            Play(clip, 0f);
        }

        /// <summary>
        /// Progress of the current clip from 0 to 1; 0 while the animator has not started it yet.
        /// </summary>
        public float GetCurrentClipTime()
        {
            if (AnimatorClipName() != currentClip)
            {
                return 0f;
            }
            return Mathf.Clamp01(Animator().GetCurrentAnimatorStateInfo(0).normalizedTime);
        }

        public void OnClipEnd(string clip, UnityAction callback)
        {
            UnityAction callbacks;
            clipEndCallbacks.TryGetValue(clip, out callbacks);
            clipEndCallbacks[clip] = callbacks + callback;
        }

        void Update()
        {
            if (Animator() == null)
            {
                return;
            }

            string clip = AnimatorClipName();
            if (waitingForPlay)
            {
                if (clip != currentClip)
                {
                    return;
                }
                waitingForPlay = false;
            }

            if (clip != currentClip)
            {
                if (!currentClipEnded)
                {
                    ClipEnded();
                }
                // A callback may have played another clip already.
                if (waitingForPlay)
                {
                    return;
                }
                currentClipEnded = false;
                ChangeClip(clip);
            }

            // A listener of the change may have played another clip already.
            if (waitingForPlay || clip != currentClip)
            {
                return;
            }

            if (!currentClipEnded && clip.Length > 0 && Animator().GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
            {
                ClipEnded();
            }
        }

        private void SetPlayedClip(string clip, bool restarted)
        {
            waitingForPlay = true;
            if (restarted)
            {
                currentClipEnded = false;
            }
            ChangeClip(clip);
        }

        private void ChangeClip(string clip)
        {
            if (clip == currentClip)
            {
                return;
            }
            Log("Clip change " + currentClip + " > " + clip);
            currentClip = clip;
            if (onClipChange != null)
            {
                onClipChange(clip);
            }
        }

        private void ClipEnded()
        {
            currentClipEnded = true;
            UnityAction callbacks;
            if (currentClip.Length > 0 && clipEndCallbacks.TryGetValue(currentClip, out callbacks) && callbacks != null)
            {
                Log("Clip end " + currentClip);
                callbacks();
            }
        }

        private string AnimatorClipName()
        {
            if (Animator() == null)
            {
                return string.Empty;
            }
            AnimatorClipInfo[] clips = Animator().GetCurrentAnimatorClipInfo(0);
            return clips.Length > 0 && clips[0].clip != null ? clips[0].clip.name : string.Empty;
        }

        private void Log(string msg)
        {
            if (debugMode)
            {
                Debug.Log("AnimatorTools '" + gameObject.name + "': " + msg);
            }
        }
    }
}
