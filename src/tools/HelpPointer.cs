/*
 * Shows an on-screen hand that demonstrates taps and drags, moving the pointer and animating the
 * hand sprite's alpha and scale through coroutines. Awake captures the starting transform, sprite
 * scales, trail and particles. PointerReset stops all running animation, restores those values and
 * hides everything; it runs from Awake, enable, disable and Initialize. DragTo and MultiDragTo
 * start the private drag coroutines, which chain FadeSprite and ScaleSprite and yield on them so
 * the steps run in order. Movement, fade and scale follow the unescaledTime flag, while the fixed
 * pauses use real time.
 */
using UnityEngine;
using System.Collections;

namespace com.lantavik.tools
{

    public class HelpPointer : MonoBehaviour
    {
        /// <summary>
        /// Parent of the pointer visuals; the drag, fade and scale coroutines switch it on and
        /// PointerReset switches it off.
        /// </summary>
        public GameObject container;
        public SpriteRenderer spriteHand;
        public SpriteRenderer spriteHandDrag;

        public UnityEngine.UI.Image loaderImage;
        public RectTransform demoMagnifier;

        /// <summary>
        /// When set, movement, fade and scale advance by unscaled frame time and keep running while
        /// Time.timeScale is 0; the fixed pauses use real time either way.
        /// </summary>
        [Header("-------- SETTINGS ----------")]
        public bool unescaledTime;

        /// <summary>
        /// Captured once in Awake and written back by every PointerReset, so the pointer returns to
        /// the place and size it had in the scene.
        /// </summary>
        Vector3 originalPosition;
        Vector3 originalScale;
        Vector3 originalScaleSpriteHand;
        Vector3 originalScaleSpriteHandDrag;
        /// <summary>
        /// Found among the drag sprite's children; either may be absent, so every use is
        /// null-checked.
        /// </summary>
        TrailRenderer trail;
        ParticleSystem particleSystem;

        Animator animator;

        private void Awake()
        {
            // The Animator, spriteHand and spriteHandDrag must be present, because the captures
            // below and the reset at the end use them straight away.
            animator = GetComponent<Animator>();

            originalPosition = transform.localPosition;
            originalScale = transform.localScale;
            originalScaleSpriteHand = spriteHand.transform.localScale;
            originalScaleSpriteHandDrag = spriteHandDrag.transform.localScale;
            // The trail and particles are searched including inactive children, so they are found
            // even while the drag sprite starts disabled.
            trail = spriteHandDrag.GetComponentInChildren<TrailRenderer>(true);
            particleSystem = spriteHandDrag.GetComponentInChildren<ParticleSystem>(true);

            // Runs after the captures, since the reset writes those values back; the pointer
            // therefore starts hidden.
            PointerReset();
        }

        void OnDisable()
        {
            PointerReset();
        }

        void OnEnable()
        {
            PointerReset();
        }

        public void Initialize()
        {
            PointerReset();
        }

        // ----------------------------------------
        // POINTER RESET
        // ----------------------------------------
        public void PointerReset()
        {
            // Stopping coroutines first keeps a running drag, fade or scale from writing position,
            // alpha or scale after the restore below, and ends any drag started through DragTo or
            // MultiDragTo.
            StopAllCoroutines();
            transform.localPosition = originalPosition;
            transform.localScale = originalScale;
            container.SetActive(false);
            DisableMagnifier();
            spriteHand.gameObject.SetActive(false);
            // ScaleSprite leaves the sprites at a uniform scale of its own, so the captured scales
            // are put back here.
            spriteHand.transform.localScale = originalScaleSpriteHand;
            spriteHandDrag.gameObject.SetActive(false);
            spriteHandDrag.transform.localScale = originalScaleSpriteHandDrag;
            PointerResetTrail();
        }

        public void DisableMagnifier()
        {
            animator.SetTrigger("DisableMagnifier");
        }

        public void PointerResetTrail()
        {
            if (particleSystem != null)
            {
                particleSystem.Stop();
                particleSystem.Clear();
            }
            if (trail != null)
            {
                trail.enabled = false;
            }
        }

        /// <summary>
        /// Yielding on this waits for the whole drag. The inner coroutine runs on this component
        /// with no pause between repetitions, so PointerReset or disabling this object ends it.
        /// </summary>
        public IEnumerator DragTo(float initialWait, Vector3 dragOrigin, Vector3 dragDestination, float dragTime, int loops)
        {

            yield return (StartCoroutine(DragToCoroutine(initialWait, dragOrigin, dragDestination, dragTime, loops, 0)));
        }

        /// <summary>
        /// Each segment between consecutive points lasts dragTimePerDistanceUnit times its length;
        /// endWait is the pause after each repetition.
        /// </summary>
        public IEnumerator MultiDragTo(float initialWait, Vector3[] dragPoints, float dragTimePerDistanceUnit
            , int loops, float endWait = 0, bool doTapAndHold = false)
        {
            yield return (StartCoroutine(MultiDragToCoroutine(initialWait, dragPoints, dragTimePerDistanceUnit, loops, endWait, doTapAndHold)));
        }

        IEnumerator EmptyCoroutine()
        {
            yield return new WaitForEndOfFrame();
        }

        IEnumerator DragToCoroutine(float initialWait, Vector3 dragOrigin, Vector3 dragDestination, float time = 1, int loops = 1, float waitTime = 0)
        {
            // A negative initialWait skips the pause; otherwise it is measured in real time.
            if (initialWait >= 0)
            {
                yield return new WaitForSecondsRealtime(initialWait);
            }

            // Both ends take the pointer's current world z, so the hand moves only in x and y; an
            // origin of (1, 2, 5) with the pointer at z 0 becomes (1, 2, 0).
            dragDestination.z = this.transform.position.z;
            dragOrigin.z = dragDestination.z;
            container.SetActive(true);

            var sprite = spriteHandDrag;
            // Searched including inactive children, as in Awake, because the drag sprite is
            // still inactive here after a reset.
            trail = sprite.GetComponentInChildren<TrailRenderer>(true);
            // Trail and particles are used only for moves of at least 0.1 world units, so a tap
            // with matching origin and destination shows no streak.
            bool showTrail = Vector3.Distance(dragOrigin, dragDestination) >= 0.1f;

            for (var i = 0; i < loops; i++)
            {
                // The trail is already off from the previous repetition when the hand jumps back,
                // and Clear drops its old points, so no streak joins the last destination to the
                // origin.
                transform.position = dragOrigin;
                if (trail != null)
                {
                    trail.enabled = false;
                    trail.Clear();
                }

                if (particleSystem != null)
                {
                    particleSystem.Stop();
                    particleSystem.Clear();
                }

                // The press fades in over 0.3 s, pauses, then shrinks to 60 percent over 0.2 s, so
                // a scale of 1.0 becomes 0.6.
                yield return StartCoroutine(FadeSprite(sprite, 0, 1, 0.3f));


                yield return new WaitForSecondsRealtime(0.2f);
                // Only x is read; ScaleSprite writes the value to all three axes, so a non-uniform
                // sprite scale becomes uniform.
                float originalSpriteScale = sprite.gameObject.transform.localScale.x;
                yield return StartCoroutine(ScaleSprite(sprite, originalSpriteScale, originalSpriteScale * 0.6f, 0.2f));

                yield return new WaitForSecondsRealtime(0.2f);

                sprite.gameObject.SetActive(true);

                if (trail != null && showTrail)
                {
                    trail.enabled = true;
                }

                if (particleSystem != null && showTrail)
                {
                    particleSystem.Play();
                }

                float t = 0;
                // t grows by frame time divided by time: with time 1 at 60 frames per second the
                // move takes about 60 frames. A time of 0 makes the step infinite, so the hand
                // shows the origin for one frame and then jumps.
                while (t <= 1)
                {
                    transform.position = Vector3.Lerp(dragOrigin, dragDestination, t);
                    t += (unescaledTime ? Time.unscaledDeltaTime : Time.deltaTime) / time;
                    yield return 0;
                }

                // The loop exits once t passes 1, usually between frames, so the position is
                // snapped to the exact destination.
                this.transform.position = dragDestination;


                if (particleSystem != null)
                {
                    particleSystem.Stop();
                }

                // Not yielded: the 0.2 s scale back runs alongside the 0.65 s fade below and ends
                // first, so the next repetition reads the restored scale.
                StartCoroutine(ScaleSprite(sprite, sprite.gameObject.transform.localScale.x, originalSpriteScale, 0.2f));

                yield return StartCoroutine(FadeSprite(sprite, 1, 0, 0.65f));


                // DragTo passes 0, so it never pauses here.
                if (waitTime > 0)
                {
                    yield return new WaitForSecondsRealtime(waitTime);
                }

                sprite.gameObject.SetActive(false);

                if (particleSystem != null)
                {
                    particleSystem.Clear();
                }

                if (trail != null)
                {
                    trail.enabled = false;
                }
            }

            yield return null;
        }

        // ----------------------------------------
        // HAND MULTIPLE DRAG
        // ----------------------------------------
        IEnumerator MultiDragToCoroutine(float initialWait, Vector3[] dragPoints, float timePerDistanceUnit = 0.1f, int loops = 1, float waitTime = 0f, bool doTapAndHold = false)
        {
            // dragPoints needs at least one element, since each repetition starts by placing the
            // hand on its first point.
            if (initialWait >= 0)
            {
                yield return new WaitForSecondsRealtime(initialWait);
            }

            container.SetActive(true);

            var sprite = spriteHandDrag;
            Vector3 dragOrigin = Vector3.positiveInfinity;
            Vector3 dragDestination = Vector3.positiveInfinity;

            for (var i = 0; i < loops; i++)
            {
                transform.position = dragPoints[0];
                sprite.gameObject.SetActive(true);
                yield return StartCoroutine(FadeSprite(sprite, 0, 1, 0.3f));

                yield return new WaitForSecondsRealtime(0.2f);
                float originalSpriteScale = sprite.gameObject.transform.localScale.x;
                yield return StartCoroutine(ScaleSprite(sprite, originalSpriteScale, originalSpriteScale * 0.6f, 0.2f));

                if (trail != null)
                {
                    trail.enabled = false;
                }

                if (particleSystem != null)
                {
                    particleSystem.Stop();
                }

                // The loader fills from 0 to 1 in 0.02 steps with a 0.01 s real-time wait each,
                // about 50 steps; each wait also lasts at least a frame, so at 60 frames per
                // second it takes nearer 0.8 s than 0.5 s.
                if (doTapAndHold)
                {
                    animator.SetTrigger("TapAndHoldStart");
                    loaderImage.fillAmount = 0;
                    float tapAndHoldLoaderStep = 0;
                    while (tapAndHoldLoaderStep < 1)
                    {
                        loaderImage.fillAmount = tapAndHoldLoaderStep;
                        yield return new WaitForSecondsRealtime(0.01f);

                        tapAndHoldLoaderStep += 0.02f;
                    }
                    // The last value written in the loop is below 1, so the fill is set to exactly
                    // 1 before the magnifier trigger and a 1 s hold.
                    loaderImage.fillAmount = 1;
                    animator.SetTrigger("TapAndHoldMagnifier");
                    yield return new WaitForSecondsRealtime(1.0f);
                }
                else
                {
                    yield return new WaitForSecondsRealtime(0.2f);
                }

                // Recalculate reference to the trail of spriteHandDrag
                trail = sprite.GetComponentInChildren<TrailRenderer>();

                // The search above finds only active children; a trail on an inactive child would
                // leave the field null and the trail steps would be skipped.
                if (trail != null)
                {
                    trail.enabled = true;
                }

                if (particleSystem != null)
                {
                    // Unlike the single drag there is no minimum distance, so trail and particles
                    // run for the whole path.
                    particleSystem.Play();
                }

                // ===== REAL POINTER MOVEMENT ==========


                foreach (Vector3 point in dragPoints)
                {
                    // positiveInfinity marks "no origin yet", so the first point only places the
                    // hand and each later point is one straight segment from the one before.
                    if (dragOrigin.Equals(Vector3.positiveInfinity))
                    {
                        dragOrigin = point;
                        transform.position = dragOrigin;
                        if (particleSystem != null)
                        {
                            particleSystem.Emit(1);
                        }
                    }
                    else
                    {
                        transform.position = dragOrigin;

                        dragDestination = point;
                        // Duration scales with length: with timePerDistanceUnit 0.1 a 3-unit
                        // segment takes 0.3 s. Two equal consecutive points give a time of 0, so
                        // that segment passes in one frame.
                        float distance = Vector3.Distance(dragOrigin, dragDestination);
                        float time = timePerDistanceUnit * distance;
                        float t = 0;
                        while (t <= 1)
                        {
                            transform.position = Vector3.Lerp(dragOrigin, dragDestination, t);

                            t += (unescaledTime ? Time.unscaledDeltaTime : Time.deltaTime) / time;
                            yield return 0;
                        }

                        transform.position = dragDestination;
                        dragOrigin = dragDestination;
                    }
                }

                // Reset so the next repetition restarts at the first point instead of continuing
                // from the last.
                dragOrigin = Vector3.positiveInfinity;
                dragDestination = Vector3.positiveInfinity;

                if (particleSystem != null)
                {
                    particleSystem.Stop();
                }

                // demoMagnifier must be assigned even without tap-and-hold, because it is switched
                // off after every path.
                demoMagnifier.gameObject.SetActive(false);

                StartCoroutine(ScaleSprite(sprite, sprite.gameObject.transform.localScale.x, originalSpriteScale, 0.2f));

                // Passing false leaves the sprite active at alpha 0; the next repetition
                // reactivates it, and after the last one it stays active but invisible.
                yield return StartCoroutine(FadeSprite(sprite, 1, 0, 0.65f, false));

                // =====================================

                if (waitTime > 0)
                {
                    yield return new WaitForSecondsRealtime(waitTime);
                }
            }

            yield return null;
        }

        // ----------------------------------------
        // SPRITE FADE ANIMATION
        // ----------------------------------------
        IEnumerator FadeSprite(SpriteRenderer sprite, float startAlpha, float endAlpha, float time = 1, bool disableOnTransparent = true)
        {
            container.SetActive(true);

            // Color is a struct, so alpha is changed on this copy and written back to sprite.color
            // at each step.
            Color color = sprite.color;

            color.a = startAlpha;
            sprite.color = color;

            sprite.gameObject.SetActive(true);
            float t = 0;
            // Alpha is written before t advances, so the last value comes from the final t not
            // above 1 and can stop slightly short of endAlpha.
            while (t <= 1)
            {
                color.a = (Mathf.Lerp(startAlpha, endAlpha, t));
                sprite.color = color;

                t += (unescaledTime ? Time.unscaledDeltaTime : Time.deltaTime) / time;
                yield return null;
            }

            // Only a fade to exactly 0 with disableOnTransparent left true deactivates the sprite.
            if (endAlpha == 0 && disableOnTransparent)
            {
                sprite.gameObject.SetActive(false);
                yield return new WaitForSecondsRealtime(0.02f);
            }

            yield return null;
        }

        // ----------------------------------------
        // SPRITE SCALE ANIMATION
        // ----------------------------------------
        IEnumerator ScaleSprite(SpriteRenderer sprite, float startScale, float endScale, float time = 0.2f)
        {
            container.SetActive(true);

            sprite.gameObject.SetActive(true);

            sprite.gameObject.transform.localScale = Vector3.one * startScale;

            float t = 0;
            while (t <= 1)
            {
                sprite.gameObject.transform.localScale = Vector3.one * Mathf.Lerp(startScale, endScale, t);

                t += (unescaledTime ? Time.unscaledDeltaTime : Time.deltaTime) / time;
                yield return null;
            }

            yield return null;
        }
    }
}
