// Stand-in for the Unity engine (UnityEngine): Input (keys, mouse, touches), KeyCode, Touch, TouchPhase. Only what src/ calls.
// No device here: the host sets the input between frames (PressKey/SetMouse/SetTouches); it shows from the next frame on,
// and the edges (GetKeyUp, GetMouseButtonDown/Up, touch phases) last exactly one frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { Escape, LeftShift }

    public enum TouchPhase { Began, Moved, Stationary, Ended }

    public struct Touch
    {
        public Vector2 position { get; }
        public TouchPhase phase { get; internal set; }

        // one finger only
        public Touch(Vector2 position, TouchPhase phase)
        {
            this.position = position; this.phase = phase;
        }
    }

    public static class Input
    {
        static readonly Dictionary<string, KeyCode> names = new Dictionary<string, KeyCode> { { "escape", KeyCode.Escape }, { "left shift", KeyCode.LeftShift } };

        // host side (what the next frame will see)
        static readonly HashSet<KeyCode> pressQueue = new HashSet<KeyCode>(), pressedLast = new HashSet<KeyCode>();
        static bool hostButton;
        static Vector3 hostMouse;
        static Touch[] hostTouches;
        // this frame (the left mouse button, number 0, is the only one)
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static bool button, buttonDown, buttonUp;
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

        public static bool GetMouseButton(int which) => which == 0 && button;
        public static bool GetMouseButtonDown(int which) => which == 0 && buttonDown;
        public static bool GetMouseButtonUp(int which) => which == 0 && buttonUp;

        // ---- host API ----
        /// <summary>A key press: down in the next frame, up in the frame after.</summary>
        public static void PressKey(KeyCode key) { pressQueue.Add(key); }
        /// <summary>Mouse position (screen pixels) and the left button, from the next frame on.</summary>
        public static void SetMouse(Vector3 screenPosition, bool button0Down) { hostMouse = screenPosition; hostButton = button0Down; }
        /// <summary>The touches of the next frame. Later frames keep the unfinished ones as Stationary and drop Ended ones.</summary>
        public static void SetTouches(params Touch[] touches) { hostTouches = touches ?? new Touch[0]; }
        public static KeyCode KeyFromName(string name)
        {
            if (name != null && names.TryGetValue(name.ToLowerInvariant(), out KeyCode key)) return key;
            throw new ArgumentException("no key called '" + name + "' here (known: " + string.Join(", ", names.Keys) + ")");
        }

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
            buttonDown = hostButton && !button;
            buttonUp = !hostButton && button;
            button = hostButton;

            var next = new List<Touch>();
            if (hostTouches != null)
            {
                next.AddRange(hostTouches);
                hostTouches = null;
            }
            else
            {
                foreach (Touch t in current)
                {
                    if (t.phase == TouchPhase.Ended) continue;
                    Touch touch = t;
                    touch.phase = TouchPhase.Stationary;
                    next.Add(touch);
                }
            }
            current = next.ToArray();
        }

        static void EndFrame()
        {
            up.Clear();
            buttonDown = buttonUp = false;
        }

        static void Clear()
        {
            pressQueue.Clear(); pressedLast.Clear(); held.Clear(); up.Clear();
            hostButton = button = buttonDown = buttonUp = false;
            hostMouse = Vector3.zero; mousePosition = Vector3.zero; hostTouches = null; current = new Touch[0];
        }
    }
}
