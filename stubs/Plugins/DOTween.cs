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
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal Object target;
        internal float duration, delay, delayLeft, elapsed;
        internal bool isIndependentUpdate, isRelative, started, active = true, playing = true, autoKill = true;
        internal TweenCallback onComplete;

        internal abstract void Startup();
        internal abstract void Apply(float k);

        // One frame of this tween; false when it is over and leaves the list.
        internal bool Step()
        {
            if (!active) return false;
            if (target == null) { active = false; return false; } // target destroyed: the tween stops
            if (!playing) return true;
            float dt = isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
            if (delayLeft > 0) { delayLeft -= dt; if (delayLeft > 0) return true; dt = -delayLeft; delayLeft = 0; }
            if (!started) { started = true; Startup(); }
            elapsed += dt;
            float k = duration <= 0 ? 1 : Math.Min(1f, elapsed / duration);
            Apply(-k * (k - 2)); // the library's default ease, OutQuad
            if (k < 1) return true;
            playing = false;
            if (autoKill) active = false;
            if (onComplete != null)
            {
                try { onComplete(); } catch (Exception e) { Debug.LogException(e); }
            }
            return active;
        }

        // Back to the start value, waiting to be played again (DOTweenAnimation).
        internal void Rewind()
        {
            if (started) Apply(0);
            elapsed = 0; delayLeft = delay; playing = false;
        }

        internal void Kill() { active = false; }
    }

    // Tweens a value kept as a Vector3 (floats ride in x) between a start read at startup and an end value.
    public class Tweener : Tween
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Vector3 endValue;
        Vector3 from, to;

        internal Tweener(Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            this.target = target; this.getter = getter; this.setter = setter; this.endValue = endValue; this.duration = duration;
        }

        internal override void Startup()
        {
            from = getter();
            to = isRelative ? from + endValue : endValue;
        }

        internal override void Apply(float k) { setter(from + (to - from) * k); }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent driver;

        internal static T Add<T>(T t) where T : Tween
        {
            if (driver == null)
            {
                tweens.Clear(); // a destroyed driver means the engine was reset: old tweens are gone with it
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
            return t;
        }

        internal static void Update()
        {
            foreach (var t in tweens.ToArray())
                if (!t.Step()) tweens.Remove(t);
        }

        internal static Tweener To(Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            return Add(new Tweener(target, getter, setter, endValue, duration));
        }

        internal static Tweener ToFloat(Object target, Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return To(target, () => new Vector3(getter(), 0, 0), v => setter(v.x), new Vector3(endValue, 0, 0), duration);
        }
    }

    // The hidden object that drives every tween each frame, as the library's own.
    public class DOTweenComponent : MonoBehaviour
    {
        void Update() { DOTween.Update(); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = t.delayLeft = delay; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.isRelative = isRelative; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.ToFloat(target, () => target.localPosition.y,
                y => { var p = target.localPosition; p.y = y; target.localPosition = p; }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return DOTween.ToFloat(target, () => target.localScale.x,
                x => { var s = target.localScale; s.x = x; target.localScale = s; }, endValue, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.ToFloat(target, () => target.alpha, a => target.alpha = a, endValue, duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.ToFloat(target, () => target.color.a, a => { var c = target.color; c.a = a; target.color = c; }, endValue, duration);
        }
    }

    // Inspector-configured scale tween on its object (TopBar's stars): the host sets the public fields as the inspector would.
    public class DOTweenAnimation : MonoBehaviour
    {
        public Vector3 endValueV3;
        public float duration = 1;
        public bool isIndependentUpdate, autoPlay = true;

        [NonSerialized] Tween tween;

        void Start()
        {
            if (autoPlay) DOPlay();
        }

        Tween Create()
        {
            Tweener t = transform.DOScale(endValueV3, duration);
            t.autoKill = false; // kept so it can be rewound and played again
            return t.SetUpdate(isIndependentUpdate);
        }

        bool HasTween() { return tween != null && tween.active; }

        public void DOPlay()
        {
            if (!HasTween()) tween = Create();
            else if (tween.elapsed < tween.duration || !tween.started) tween.playing = true;
        }

        public void DORewind()
        {
            if (HasTween()) tween.Rewind();
        }

        public void DORestart()
        {
            DORewind();
            DOPlay();
        }

        // Rewinds this animation's tween and plays it again from the start.
        public void DORewindAndPlayNext()
        {
            DORestart();
        }

        void OnDestroy()
        {
            if (tween != null) tween.Kill();
        }
    }
}
