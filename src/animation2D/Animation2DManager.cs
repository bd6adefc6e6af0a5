/*
 * Coordinates several Animation2D components on one GameObject by their animationName, so that
 * normally only one runs at a time. The component list is gathered once in Awake; calls by name
 * act on every matching entry, while Play and Restart first pause all of them. Animation2D
 * components find this manager themselves, calling PauseAll and setting lastAnimationPlayed when
 * they play or resume.
 */
namespace com.lantavik.animation2D
{
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;

    [AddComponentMenu("Animation2D/Manager")]
    public class Animation2DManager : MonoBehaviour {

        /// <summary>
        /// Set by Animation2D.Play and Resume to the component most recently started or resumed.
        /// </summary>
        public Animation2D lastAnimationPlayed;
        private Animation2D[] animations;

        /// <summary>
        /// Components added after Awake are not in the list.
        /// </summary>
        void Awake ()
        {
            animations = GetComponents<Animation2D>();
        }

        public void Play(string animationName)
        {
            Play(animationName, null);
        }

        public void Stop(string animationName)
        {
            foreach (Animation2D a in animations)
            {
                if (a.animationName == animationName)
                {
                    a.Stop();
                }
            }
        }

        public void StopAll()
        {
            foreach (Animation2D a in animations)
            {
                a.Stop();
            }
        }

        public void PauseAll()
        {
            foreach (Animation2D a in animations)
            {
                a.Pause();
            }
        }

        /// <summary>
        /// Every component with the given name starts, each with the same callback; an unknown name
        /// just leaves all animations paused.
        /// </summary>
        public void Play(string animationName, UnityAction currentOnComplete = null)
        {
            PauseAll();
            foreach (Animation2D a in animations)
            {
                if (a.animationName == animationName)
                {
                    a.Play(currentOnComplete);
                }
            }
        }

        public void Pause(string animationName)
        {
            foreach (Animation2D a in animations)
            {
                if (a.animationName == animationName)
                {
                    a.Pause();
                }
            }
        }

        public void Resume(string animationName)
        {
            foreach (Animation2D a in animations)
            {
                if (a.animationName == animationName)
                {
                    a.Resume();
                }
            }
        }

        /// <summary>
        /// Matching animations go back to frame 0 but stay paused if they were playing, until
        /// Resume is called.
        /// </summary>
        public void Restart(string animationName)
        {
            PauseAll();
            foreach (Animation2D a in animations)
            {
                if (a.animationName == animationName)
                {
                    a.Restart();
                }
            }
        }

        /// <summary>
        /// Returns the first component in list order that is running and not paused, or null.
        /// </summary>
        public Animation2D GetPlaying()
        {
            foreach (Animation2D a in animations)
            {
                if (a.isPlaying == true && a.paused == false)
                {
                    return a;
                }
            }
            return null;
        }

        public string GetPlayingName()
        {
            Animation2D anim2D = GetPlaying();
            if(anim2D != null){
                return anim2D.animationName;
            }
            return string.Empty;
        }

        /// <summary>
        /// Reports on the first component with that name, counting a paused one as playing; false
        /// when no name matches.
        /// </summary>
        public bool IsPlaying(string animationName)
        {
            foreach (Animation2D a in animations)
            {
                if (a.animationName == animationName)
                {
                    return a.isPlaying;
                }
            }
            return false;
        }
    }

}
