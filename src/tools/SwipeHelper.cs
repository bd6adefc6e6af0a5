/*
 * Turns the first touch into eight-way swipe events. Each Update clears horizontal and vertical,
 * then steps through a small state machine: a Began touch records the origin, a move past
 * minDisplacementForStart marks a swipe, and while swiping (only at touch end when mustEndTouch is
 * set) each axis moved at least minDisplacementForMovement becomes ±1. The two values are mapped
 * to a MovementType, and the matching UnityEvent fires in that same frame. After a swipe, a
 * cooldown on unscaled time blocks detection for cooldownTime; ending a touch clears it.
 */
using UnityEngine;
using UnityEngine.Events;
using Sirenix.OdinInspector;

namespace com.lantavik.tools
{
    public class SwipeHelper : MonoBehaviour
    {
        [TabGroup("Settings")] public bool active = true;
        [TabGroup("Settings")] public bool mustEndTouch = true;
        [TabGroup("Settings")] public bool debug = false;

        [TabGroup("Settings")] public float minDisplacementForStart = 10;
        [TabGroup("Settings")] public float minDisplacementForMovement = 50;
        [TabGroup("Settings")] public float cooldownTime = 0.2f;

        [TabGroup("Events")] public UnityEvent onMovementTop;
        [TabGroup("Events")] public UnityEvent onMovementBottom;
        [TabGroup("Events")] public UnityEvent onMovementRight;
        [TabGroup("Events")] public UnityEvent onMovementLeft;
        [TabGroup("Events")] public UnityEvent onMovementTopRight;
        [TabGroup("Events")] public UnityEvent onMovementTopLeft;
        [TabGroup("Events")] public UnityEvent onMovementBottomRight;
        [TabGroup("Events")] public UnityEvent onMovementBottomLeft;

        /// <summary>
        /// Set and cleared by Update and shown only for inspection.
        /// </summary>
        [TabGroup("Do not set")] public bool isSwipping = false;

        /// <summary>
        /// -Vector2.one means no origin; the check touchOrigin.x &gt;= 0 below relies on screen
        /// positions never being negative.
        /// </summary>
        private Vector2 touchOrigin = -Vector2.one;
        /// <summary>
        /// The unscaled time until which detection is paused; 0 means no pause.
        /// </summary>
        private float swipeCooldown = 0;
        /// <summary>
        /// These hold -1, 0 or 1 and are cleared at the start of every Update, so an event fires
        /// only on the frame a swipe is recognised.
        /// </summary>
        private int horizontal = 0;
        private int vertical = 0;

        public enum MovementType { none, top, bottom, right, left, topRight, topLeft, bottomRight, bottomLeft }

        public void Update()
        {
            // This does not return, so the touch checks below still run in this same frame.
            if (Time.timeScale == 0 || !active)
            {
                isSwipping = false;
                touchOrigin = -Vector2.one;
            }

            horizontal = 0;
            vertical = 0;

            // Check if Input has registered more than zero touches
            if (Input.touchCount > 0)
            {
                // Store the first touch detected.
                Touch myTouch = Input.touches[0];

                // Unscaled time is used so that the cooldown still runs out while timeScale is 0.
                if (Time.unscaledTime >= swipeCooldown)
                {
                    // Check if the phase of that touch equals Began
                    if (!isSwipping && myTouch.phase == TouchPhase.Began)
                    {
                        Log("Touch begin");
                        // If so, set touchOrigin to the position of that touch
                        touchOrigin = myTouch.position;
                    }
                    else if (!isSwipping && myTouch.phase == TouchPhase.Moved)
                    {
                        Vector2 touchPos = myTouch.position;
                        // Example: with minDisplacementForStart 10 and origin (100,100), a move to
                        // (106,108) gives 6 and 8 and does not start a swipe, while (112,100)
                        // gives 12 and does.
                        float x = touchPos.x - touchOrigin.x;
                        float y = touchPos.y - touchOrigin.y;

                        //Check if distance is large enough to consider it as a swipe
                        if (Mathf.Abs(x) >= minDisplacementForStart || Mathf.Abs(y) >= minDisplacementForStart)
                        {
                            isSwipping = true;
                            Log("Touch swiping");
                        }
                    }
                    else if (isSwipping) { //If we are swipping, we must check the movement
                        // With mustEndTouch off, direction is checked on every frame of a swipe;
                        // with it on, only when the finger lifts.
                        if (!mustEndTouch || myTouch.phase == TouchPhase.Ended)
                        {
                            //Check that touchOrigin is different from -1
                            if (touchOrigin.x >= 0)
                            {
                                // move detected
                                Vector2 touchPos = myTouch.position;
                                float x = touchPos.x - touchOrigin.x;
                                float y = touchPos.y - touchOrigin.y;

                                horizontal = 0;
                                vertical = 0;

                                // Example with minDisplacementForMovement 50 and origin (100,100):
                                // an end at (180,90) gives x=80, y=-10, which is right; an end at
                                // (160,170) gives x=60, y=70, which is topRight.
                                if (Mathf.Abs(x) >= minDisplacementForMovement)
                                {
                                    horizontal = x > 0 ? 1 : -1;
                                }

                                if (Mathf.Abs(y) >= minDisplacementForMovement)
                                {
                                    vertical = y > 0 ? 1 : -1;
                                }

                                if (horizontal != 0 || vertical != 0)
                                {
                                    Log("Touch end x:" + x + " y:" + y);

                                    //Push cooldown time
                                    swipeCooldown = Time.unscaledTime + cooldownTime;

                                    Log("HORIZONTAL: " + horizontal);
                                    Log("VERTICAL: " + vertical);

                                    // The next swipe by the same finger has to pass
                                    // minDisplacementForStart again, measured from this new
                                    // origin.
                                    isSwipping = false;
                                    touchOrigin = myTouch.position; // We stablish last position as new origin, for potential new movement
                                }
                            }
                        }
                    }
                }

                //Reset touch if phase has ended
                if (myTouch.phase == TouchPhase.Ended)
                {
                    // On a frame where a swipe completes at touch end, this also clears the
                    // cooldown set above.
                    swipeCooldown = 0;
                }
            }
            else
            {
                // touchOrigin is kept here; only the swipe flag is dropped.
                isSwipping = false;
            }

            // If neither axis passed the threshold, the movement stays none and the switch below
            // invokes nothing.
            MovementType movement = MovementType.none;

            if (horizontal == 0)
            {
                if (vertical == 1)
                {
                    Log("Mov. TOP");
                    movement = MovementType.top;
                }
                else if (vertical == -1)
                {
                    Log("Mov. BOTTOM");
                    movement = MovementType.bottom;
                }
            }
            else if (horizontal == 1)
            {

                if (vertical == 0)
                {
                    Log("Mov. RIGHT");
                    movement = MovementType.right;
                }
                else if (vertical == 1)
                {
                    Log("Mov. TOP-RIGHT");
                    movement = MovementType.topRight;
                }
                else if (vertical == -1)
                {
                    Log("Mov. BOTTOM-RIGHT");
                    movement = MovementType.bottomRight;
                }
            } else if(horizontal == -1)
            {
                if (vertical == 0)
                {
                    Log("Mov. LEFT");
                    movement = MovementType.left;
                }
                else if (vertical == 1)
                {
                    Log("Mov. TOP-LEFT");
                    movement = MovementType.topLeft;
                }
                else if (vertical == -1)
                {
                    Log("Mov. BOTTOM-LEFT");
                    movement = MovementType.bottomLeft;
                }
            }

            // The null checks skip events that have not been assigned.
            switch (movement)
            {
                case MovementType.top:
                    if (onMovementTop != null) onMovementTop.Invoke();
                    break;
                case MovementType.bottom:
                    if (onMovementBottom != null) onMovementBottom.Invoke();
                    break;
                case MovementType.right:
                    if (onMovementRight != null) onMovementRight.Invoke();
                    break;
                case MovementType.left:
                    if (onMovementLeft != null) onMovementLeft.Invoke();
                    break;
                case MovementType.topRight:
                    if (onMovementTopRight != null) onMovementTopRight.Invoke();
                    break;
                case MovementType.topLeft:
                    if (onMovementTopLeft != null) onMovementTopLeft.Invoke();
                    break;
                case MovementType.bottomRight:
                    if (onMovementBottomRight != null) onMovementBottomRight.Invoke();
                    break;
                case MovementType.bottomLeft:
                    if (onMovementBottomLeft != null) onMovementBottomLeft.Invoke();
                    break;
            }
        }

        void Log(string msg)
        {
            if (debug)
            {
                Debug.Log(msg);
            }
        }

    }
}
