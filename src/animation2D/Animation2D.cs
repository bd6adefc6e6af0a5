/*
 * Plays a frame-by-frame sprite animation on a SpriteRenderer or UI Image found on the same
 * GameObject. Play resets the frame index and computes the per-frame interval, then Update calls
 * PlayAnimation whenever the chosen clock passes nextUpdate, stepping forward, ping-ponging or
 * wrapping. Reaching the end without looping calls Stop, which fires onComplete (also used to
 * chain another named animation) and the per-call callback. When an Animation2DManager sits on the
 * same GameObject, Play and Resume first pause every sibling animation and record this one as the
 * last played.
 */
namespace com.lantavik.animation2D
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.Events;

    [AddComponentMenu("Animation2D/Animation")]
    public class Animation2D : MonoBehaviour
    {
        /// <summary>
        /// Key used by Animation2DManager and by onCompleteAutoplayAnimation to find this component
        /// among siblings; several components may share a name and are then all affected.
        /// </summary>
        public string animationName;

        [Header("Settings ----------")]
        [Tooltip("Loop of animation, if this is checked then sprite will be animated forever.")]
        public bool doLoop = false;

        [Tooltip("Reversion of animation, if this is checked then sprite will reverse animation when it's done first loop")]
        public bool doReverse = false;

        [Tooltip("Start animating in (in seconds).")]
        [Range(0, 3)]
        public float startIn = 0;

        /// <summary>
        /// Extra delay added to nextUpdate each time a looping animation returns to frame 0, in
        /// both the plain and the ping-pong case.
        /// </summary>
        [Tooltip("Start animating in (in seconds).")]
        [Range(0, 3)]
        public float loopWaitTime = 0;

        public bool useUnscaledTime;

        [Tooltip("Start animation automatically on startup, no need calling from an external code.")]
        public bool playOnAwake = false;

        [Tooltip("Speed of changing frames")]
        [Range(1, 120)]
        public int framesPerSecond = 60;

        /// <summary>
        /// Name of a sibling Animation2D to Play when this one stops; the empty string disables
        /// chaining.
        /// </summary>
        [Tooltip("Searches the GameObject for other components and plays the animation ASAP")]
        public string onCompleteAutoplayAnimation = string.Empty;

        [Header("Events --------------------------")]
        public UnityEvent onComplete;

        [Header("Frames & Resources ------------------------------------------")]
        [Tooltip("Frames to switch in specific time interval.")]
        public Sprite[] frames;

        private SpriteRenderer spriteRenderer = null;

        private Image imageRenderer = null;

        /// <summary>
        /// Seconds between frames; the default is overwritten by SetSpeed whenever Restart or
        /// Resume runs, for example framesPerSecond 60 gives about 0.0167.
        /// </summary>
        public float speed = 0.1f;




        [Header("Do not set ------------------------------------------")]

        public ushort id;

        public bool isPlaying = false;

        public bool paused = false;

        /// <summary>
        /// True while a ping-pong animation is stepping back toward frame 0.
        /// </summary>
        public bool reversing = false;


        /// <summary>
        /// Callback given to the current Play call; Stop invokes it once after onComplete and then
        /// clears it.
        /// </summary>
        private UnityAction currentOnComplete;

        private Animation2DManager manager;

        /// <summary>
        /// Clock time at which the next frame step is due, measured on Time.time or
        /// Time.unscaledTime according to useUnscaledTime.
        /// </summary>
        private float nextUpdate;

        private bool playAnimation;

        /// <summary>
        /// Caches the renderers and the manager; if both a SpriteRenderer and an Image exist, only
        /// the SpriteRenderer receives frames. Chaining is hooked onto onComplete here.
        /// </summary>
        void Start(){

            spriteRenderer = GetComponent<SpriteRenderer>();
            imageRenderer = GetComponent<Image>();

            onComplete.AddListener(OnCompleteAutoplayAnimation);
            manager = GetComponent<Animation2DManager>();
        }

        void OnCompleteAutoplayAnimation()
        {
            if (onCompleteAutoplayAnimation != string.Empty)
            {
                Animation2D[] anim2D = GetComponents<Animation2D>();

                foreach (Animation2D a2d in anim2D)
                {
                    if (a2d.animationName.Equals(onCompleteAutoplayAnimation))
                    {
                        a2d.Play();
                    }
                }
            }
        }

        /// <summary>
        /// On first activation OnEnable runs before Start, so the manager is still null and
        /// siblings are not paused by this first autoplay; Play also calls Restart itself.
        /// </summary>
        void OnEnable(){
            if (playOnAwake)
            {
                Restart ();
                Play();
            }
        }

        void Update(){

            // At most one frame is stepped per Update call, so a framesPerSecond above the game's
            // frame rate is not reached.
            if(!paused && isPlaying && isActiveAndEnabled){

                if (useUnscaledTime && Time.unscaledTime > nextUpdate)
                {
                    // The next deadline counts from now rather than from the old deadline, so a
                    // late update shifts the schedule instead of catching up.
                    nextUpdate = Time.unscaledTime + speed;
                    PlayAnimation();
                }

                if (!useUnscaledTime && Time.time > nextUpdate)
                {
                    nextUpdate = Time.time + speed;
                    PlayAnimation();
                }

            }

        }

        /// <summary>
        /// Example with 3 frames, doReverse and doLoop: ids go 0, 1, 2, then a tick that only sets
        /// reversing keeps 2, then 1, 0, then a tick that clears reversing and adds loopWaitTime
        /// keeps 0, then 1, 2 again.
        /// </summary>
        void PlayAnimation(){
            if(!paused){

                // Sprites are written only when the index changes, which skips the ticks that only
                // flip direction or stop.
                var oldId = id;

                if (doReverse)
                {
                    if (reversing)
                    {
                        if (id > 0)
                        {
                            id--;
                        }
                        else
                        {
                            reversing = false;
                            // A non-looping ping-pong ends on frame 0 after one round trip.
                            if (!doLoop) Stop();
                            else nextUpdate += loopWaitTime;
                        }
                    }
                    else
                    {
                        if (id < frames.Length - 1)
                        {
                            id++;
                        }
                        else
                        {
                            reversing = true;
                        }
                    }
                }
                else
                {
                    // Example with 3 frames and no reverse: 0 to 1 to 2, then the next tick either
                    // wraps to 0 with the loop delay or calls Stop, leaving frame 2 shown.
                    if (id < frames.Length - 1)
                        id++;
                    else if (doLoop)
                    {
                        id = 0;
                        nextUpdate += loopWaitTime;
                    }
                    else Stop();
                }

                if(oldId != id){
                    if (spriteRenderer != null)
                    {
                        spriteRenderer.sprite = frames[id];
                    }
                    else if (imageRenderer != null)
                    {
                        imageRenderer.sprite = frames[id];
                    }
                }

            }
        }

        void SetSpeed()
        {
            // The cast avoids integer division; the Inspector limits framesPerSecond to 1..120, so
            // 1 gives one second per frame.
            speed = 1 / (float)framesPerSecond;
        }

        public void Play(){
            Play(null);
        }

        /// <summary>
        /// Starts from frame 0 after startIn seconds; the manager's PauseAll also pauses this
        /// component if it was playing, which the paused = false below undoes.
        /// </summary>
        public void Play(UnityAction currentOnComplete = null)
        {
            if (manager != null)
            {
                manager.PauseAll();
            }

            this.currentOnComplete = currentOnComplete;
            Restart();
            isPlaying = true;
            paused = false;

            if (useUnscaledTime)
            {
                nextUpdate = Time.unscaledTime + startIn;
            }
            else
            {
                nextUpdate = Time.time + startIn;
            }

            if (manager != null)
            {
                manager.lastAnimationPlayed = this;
            }
        }

        /// <summary>
        /// Resets position, direction and interval only; isPlaying, paused and the displayed sprite
        /// stay as they are.
        /// </summary>
        public void Restart()
        {
            id = 0;
            reversing = false;
            SetSpeed();
        }

        /// <summary>
        /// Direction can be set only when doReverse is on; otherwise it is forced forward.
        /// </summary>
        public void Reverse(bool reversing)
        {
            if (doReverse)
                this.reversing = reversing;
            else
                this.reversing = false;
        }

        /// <summary>
        /// Does nothing when not playing, so callbacks fire once per Play; onComplete runs first
        /// and may start a chained animation, then the per-call callback runs.
        /// </summary>
        public void Stop(){
            if(isPlaying){
                paused = false;
                isPlaying = false;
                onComplete.Invoke();
                if (currentOnComplete != null)
                {
                    currentOnComplete.Invoke();
                }
                currentOnComplete = null;
            }
        }

        /// <summary>
        /// Keeps isPlaying true so Resume can continue from the same frame.
        /// </summary>
        public void Pause(){
            if(isPlaying){
                paused = true;
            }
        }

        /// <summary>
        /// Unlike Play, keeps the current frame and direction and schedules the next step one
        /// interval from now; a stopped animation is not restarted.
        /// </summary>
        public void Resume(){
            if (isPlaying)
            {
                if (manager != null)
                {
                    manager.PauseAll();
                }
                paused = false;
                isPlaying = true;
                SetSpeed();
                if (useUnscaledTime)
                {
                    nextUpdate = Time.unscaledTime + speed;
                }
                else
                {
                    nextUpdate = Time.time + speed;
                }

                if (manager != null)
                {
                    manager.lastAnimationPlayed = this;
                }
            }
        }

        /// <summary>
        /// Editor context menu action that replaces frames with a new array holding the same
        /// sprites in reverse order.
        /// </summary>
        [ContextMenu("Reverse frames")]
        void DoReverseFrames(){
            var reversed = new Sprite[frames.Length];
            var cnt = 0;
            for(int i= frames.Length - 1; i>=0; i--) {
                reversed[cnt] = frames[i];
                cnt++;
            }
            frames = reversed;
        }

    }
}
