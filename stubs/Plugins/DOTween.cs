// Stand-in for the DOTween tweening library (DG.Tweening): tweens that really run in the engine loop, the shortcut
// extensions src/ calls (DOMove, DOLocalMoveY, DOScale, DOScaleX, DOFade), the settings it chains (SetUpdate, SetDelay,
// SetRelative, OnComplete) and the DOTweenAnimation component (TopBar's star scale tweens). Only what src/ calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    // Tweens a value kept as a Vector3 (floats ride in x) between a start read at startup and an end value.
    public class Tween
    {
        readonly Object target;
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Vector3 goal;
        Vector3 from, to;
        internal float duration, delay, delayLeft, elapsed;
        internal bool unscaled, relative, started, active = true, playing = true, endsWhenDone = true;
        internal Action whenDone;

        internal Tween(Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 goal, float duration)
        {
            this.target = target; this.getter = getter; this.setter = setter; this.goal = goal; this.duration = duration;
        }

        void Startup()
        {
            from = getter();
            to = relative ? from + goal : goal;
        }

        void Apply(float k) { setter(from + (to - from) * k); }

        // One frame of this tween; false when it is over and leaves the list.
        internal bool Step()
        {
            if (target == null) { active = false; return false; } // target destroyed: the tween stops
            if (!playing) return true;
            float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            if (delayLeft > 0) { delayLeft -= dt; if (delayLeft > 0) return true; dt = -delayLeft; delayLeft = 0; }
            if (!started) { started = true; Startup(); }
            elapsed += dt;
            float k = duration <= 0 ? 1 : Math.Min(1f, elapsed / duration);
            Apply(-k * (k - 2)); // quick at first, slowing down towards the end
            if (k < 1) return true;
            playing = false;
            if (endsWhenDone) active = false;
            if (whenDone != null)
            {
                try { whenDone(); } catch (Exception e) { Debug.LogException(e); }
            }
            return active;
        }

        // Back to the start value and playing again (DOTweenAnimation).
        internal void Restart()
        {
            if (started) Apply(0);
            elapsed = 0; delayLeft = delay; playing = true;
        }
    }

    // The hidden object that steps every tween each frame; it goes with a fresh app start (Engine.Reset).
    internal class TweenLoop : MonoBehaviour
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static TweenLoop instance;

        internal static Tween Run(Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 goal, float duration)
        {
            if (instance == null)
            {
                tweens.Clear(); // a destroyed loop object means the engine was reset: old tweens are gone with it
                var go = new GameObject("[TweenLoop]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenLoop>();
            }
            var t = new Tween(target, getter, setter, goal, duration);
            tweens.Add(t);
            return t;
        }

        internal static Tween RunFloat(Object target, Func<float> getter, Action<float> setter, float goal, float duration)
        {
            return Run(target, () => new Vector3(getter(), 0, 0), v => setter(v.x), new Vector3(goal, 0, 0), duration);
        }

        void Update()
        {
            foreach (var t in tweens.ToArray())
                if (!t.Step()) tweens.Remove(t);
        }
    }

    public static class TweenChain
    {
        public static Tween SetUpdate(this Tween t, bool unscaled) { t.unscaled = unscaled; return t; }
        public static Tween SetDelay(this Tween t, float seconds) { t.delay = t.delayLeft = seconds; return t; }
        public static Tween SetRelative(this Tween t, bool relative) { t.relative = relative; return t; }
        public static Tween OnComplete(this Tween t, Action then) { t.whenDone = then; return t; }
    }

    public static class TweenShortcuts
    {
        public static Tween DOMove(this Transform target, Vector3 to, float seconds)
        {
            return TweenLoop.Run(target, () => target.position, v => target.position = v, to, seconds);
        }

        public static Tween DOLocalMoveY(this Transform target, float to, float seconds)
        {
            return TweenLoop.RunFloat(target, () => target.localPosition.y,
                y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, to, seconds);
        }

        public static Tween DOScale(this Transform target, Vector3 to, float seconds)
        {
            return TweenLoop.Run(target, () => target.localScale, v => target.localScale = v, to, seconds);
        }

        public static Tween DOScaleX(this Transform target, float to, float seconds)
        {
            return TweenLoop.RunFloat(target, () => target.localScale.x,
                x => { var s = target.localScale; s.x = x; target.localScale = s; }, to, seconds);
        }

        public static Tween DOFade(this CanvasGroup target, float to, float seconds)
        {
            return TweenLoop.RunFloat(target, () => target.alpha, a => target.alpha = a, to, seconds);
        }

        public static Tween DOFade(this Graphic target, float to, float seconds)
        {
            return TweenLoop.RunFloat(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, to, seconds);
        }
    }

    // Inspector-configured scale tween on its object (TopBar's stars): the host sets the public fields as the inspector
    // would; the tween is made and played only when src/ asks for it.
    public class DOTweenAnimation : MonoBehaviour
    {
        public Vector3 endValueV3;
        public float duration;
        public bool isIndependentUpdate;

        [NonSerialized] Tween tween;

        // Rewinds this animation's tween and plays it again from the start.
        public void DORewindAndPlayNext()
        {
            if (tween == null)
            {
                tween = transform.DOScale(endValueV3, duration).SetUpdate(isIndependentUpdate);
                tween.endsWhenDone = false; // kept so it can be rewound and played again
            }
            else tween.Restart();
        }
    }
}
