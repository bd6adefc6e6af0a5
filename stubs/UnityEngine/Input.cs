// Stand-in for the Unity engine (UnityEngine): Input (keys, mouse, touches), KeyCode, Touch, TouchPhase. Only what src/ calls.
// No device here: the host sets the input between frames (PressKey/SetMouse/SetTouches); it shows from the next frame on,
// and the edges (GetKeyUp, GetMouseButtonDown/Up, touch phases) last exactly one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27, LeftShift = 304 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }

        public Touch(int fingerId, Vector2 position, TouchPhase phase) : this()
        {
            this.fingerId = fingerId; this.position = position; this.phase = phase;
        }
    }

    public static class Input
    {
        static readonly Dictionary<string, KeyCode> names = new Dictionary<string, KeyCode> { { "escape", KeyCode.Escape }, { "left shift", KeyCode.LeftShift } };

        // host side (what the next frame will see)
        static readonly HashSet<KeyCode> pressQueue = new HashSet<KeyCode>(), pressedLast = new HashSet<KeyCode>();
        static readonly bool[] hostButtons = new bool[3];
        static Vector3 hostMouse;
        static Touch[] hostTouches;
        // this frame
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
        static Touch[] current = new Touch[0];

        static Input()
        {
            Engine.FrameStarting += BeginFrame;
            Engine.FrameEnded += EndFrame;
            Engine.Resetting += Clear;
        }

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => current.Length;
        public static Touch[] touches => (Touch[])current.Clone();

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static bool GetKeyUp(string name) => GetKeyUp(KeyFromName(name));

        public static bool GetMouseButton(int button) => Button(buttons, button);
        public static bool GetMouseButtonDown(int button) => Button(buttonsDown, button);
        public static bool GetMouseButtonUp(int button) => Button(buttonsUp, button);

        // ---- host API ----
        /// <summary>A key press: down in the next frame, up in the frame after.</summary>
        public static void PressKey(KeyCode key) { pressQueue.Add(key); }
        /// <summary>Mouse position (screen pixels) and the left button, from the next frame on.</summary>
        public static void SetMouse(Vector3 screenPosition, bool button0Down) { hostMouse = screenPosition; hostButtons[0] = button0Down; }
        /// <summary>The touches of the next frame. Later frames keep the unfinished ones as Stationary and drop Ended/Canceled ones.
        /// A Moved touch given without deltaPosition gets it from the finger's last position.</summary>
        public static void SetTouches(params Touch[] touches) { hostTouches = touches ?? new Touch[0]; }
        public static KeyCode KeyFromName(string name)
        {
            if (name != null && names.TryGetValue(name.ToLowerInvariant(), out KeyCode key)) return key;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        static bool Button(bool[] state, int button) => button >= 0 && button < state.Length && state[button];

        static void BeginFrame()
        {
            var previous = new HashSet<KeyCode>(held);
            held.Clear();
            foreach (KeyCode key in new List<KeyCode>(pressQueue))
            {
                if (pressedLast.Contains(key)) continue; // released this frame, pressed again in the next
                held.Add(key);
                pressQueue.Remove(key);
            }
            pressedLast.Clear();
            pressedLast.UnionWith(held);
            up.Clear();
            foreach (KeyCode key in previous) if (!held.Contains(key)) up.Add(key);

            mousePosition = hostMouse;
            for (int b = 0; b < buttons.Length; b++)
            {
                buttonsDown[b] = hostButtons[b] && !buttons[b];
                buttonsUp[b] = !hostButtons[b] && buttons[b];
                buttons[b] = hostButtons[b];
            }

            var next = new List<Touch>();
            if (hostTouches != null)
            {
                foreach (Touch t in hostTouches)
                {
                    Touch touch = t;
                    if (touch.phase == TouchPhase.Moved && touch.deltaPosition == Vector2.zero)
                        foreach (Touch old in current)
                            if (old.fingerId == touch.fingerId) touch.deltaPosition = touch.position - old.position;
                    if (touch.deltaTime == 0) touch.deltaTime = Time.unscaledDeltaTime;
                    next.Add(touch);
                }
                hostTouches = null;
            }
            else
            {
                foreach (Touch t in current)
                {
                    if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                    Touch touch = t;
                    touch.phase = TouchPhase.Stationary;
                    touch.deltaPosition = Vector2.zero;
                    next.Add(touch);
                }
            }
            current = next.ToArray();
        }

        static void EndFrame()
        {
            up.Clear();
            Array.Clear(buttonsDown); Array.Clear(buttonsUp);
        }

        static void Clear()
        {
            pressQueue.Clear(); pressedLast.Clear(); held.Clear(); up.Clear();
            Array.Clear(hostButtons); Array.Clear(buttons); Array.Clear(buttonsDown); Array.Clear(buttonsUp);
            hostMouse = Vector3.zero; mousePosition = Vector3.zero; hostTouches = null; current = new Touch[0];
        }
    }
}
