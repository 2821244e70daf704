// Stand-in for the DOTween tweening library (DG.Tweening): tweens run each frame on scaled time from
// one hidden persistent object, with the eases, loops, callbacks, kill and pause the scripts use.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
    // A namespace reaches another assembly only through a type.
    internal static class Marker { }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        OutQuad,
        OutBack,
        InOutBack,
        OutBounce,
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental,
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        WorldAxisAdd,
        LocalAxisAdd,
    }

    public class Tween
    {
        public TweenCallback onComplete;
        internal object target;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool killed;
        internal bool paused;
        private float _elapsed;
        private bool _started;

        /// <summary>Takes the start value when the tween starts.</summary>
        internal Action begin;
        /// <summary>Applies the eased position (0..1 within a loop) and the loop index.</summary>
        internal Action<float, int> apply;

        internal Tween()
        {
            TweenRunner.Add(this);
        }

        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        internal void Update(float dt)
        {
            if (killed || paused) return;
            if (TargetGone)
            {
                killed = true;
                return;
            }
            if (!_started)
            {
                _started = true;
                begin?.Invoke();
            }
            _elapsed += dt;
            int loop = duration <= 0 ? 0 : (int)(_elapsed / duration);
            bool finished = loops > 0 && (duration <= 0 || _elapsed >= duration * loops);
            if (finished) loop = loops - 1;
            float t = finished ? 1 : duration <= 0 ? 1 : (_elapsed - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1 - t;
            apply(Evaluate(ease, t), loopType == LoopType.Incremental ? loop : 0);
            if (finished)
            {
                killed = true;
                try
                {
                    onComplete?.Invoke();
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutBack:
                    t -= 1;
                    return t * t * ((s + 1) * t + s) + 1;
                case Ease.InOutBack:
                    float s2 = s * 1.525f;
                    t *= 2;
                    if (t < 1) return 0.5f * (t * t * ((s2 + 1) * t - s2));
                    t -= 2;
                    return 0.5f * (t * t * ((s2 + 1) * t + s2) + 2);
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
                    if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
                    return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
                default:
                    return t * (2 - t);
            }
        }
    }

    public class Tweener : Tween { }

    /// <summary>The hidden persistent object that runs the tweens each frame.</summary>
    internal class TweenRunner : MonoBehaviour
    {
        private static TweenRunner _instance;
        private readonly List<Tween> _tweens = new List<Tween>();

        internal static IEnumerable<Tween> All => _instance == null ? Enumerable.Empty<Tween>() : _instance._tweens;

        internal static void Add(Tween t)
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<TweenRunner>();
            }
            _instance._tweens.Add(t);
        }

        private void Update()
        {
            foreach (Tween t in _tweens.ToList()) t.Update(Time.deltaTime);
            _tweens.RemoveAll(t => t.killed);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween => t.SetLoops(loops, LoopType.Restart);

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            if (complete)
            {
                t.loops = 1;
                t.Update(float.MaxValue / 4);
            }
            t.killed = true;
        }
    }

    internal static class Tweens
    {
        /// <summary>A tween from a start value (taken when it starts) to an end value.</summary>
        internal static Tweener Make<V>(object target, float duration, Func<V> get, Action<V> set, Func<V, V> end,
            Func<V, V, float, V> lerp)
        {
            Tweener tw = new Tweener { target = target, duration = duration };
            V from = default, to = default;
            tw.begin = () =>
            {
                from = get();
                to = end(from);
            };
            tw.apply = (t, loop) =>
            {
                V a = from, b = to;
                for (int i = 0; i < loop; i++)
                {
                    V step = lerp(a, b, 2);
                    a = b;
                    b = step;
                }
                set(lerp(a, b, t));
            };
            return tw;
        }

        internal static Tweener Vector(object target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end) =>
            Make(target, duration, get, set, end, (a, b, t) => a + (b - a) * t);

        internal static Tweener Float(object target, float duration, Func<float> get, Action<float> set, float end) =>
            Make(target, duration, get, set, _ => end, (a, b, t) => a + (b - a) * t);

        /// <summary>Moves away from the start and back to it, ending where it started.</summary>
        internal static Tweener Wave(object target, float duration, Func<Vector3> get, Action<Vector3> set, Func<float, Vector3> offset)
        {
            Tweener tw = new Tweener { target = target, duration = duration, ease = Ease.Linear };
            Vector3 from = default;
            tw.begin = () => from = get();
            tw.apply = (t, loop) => set(t >= 1 ? from : from + offset(t));
            return tw;
        }

        internal static Vector3 Punch(Vector3 punch, float t, int vibrato) =>
            punch * (float)(Math.Sin(t * Math.PI * Math.Max(1, vibrato)) * (1 - t));

        internal static Vector3 Shake(Vector3 strength, float t) =>
            new Vector3(UnityEngine.Random.Range(-1f, 1f) * strength.x, UnityEngine.Random.Range(-1f, 1f) * strength.y,
                UnityEngine.Random.Range(-1f, 1f) * strength.z) * (1 - t);

        internal static Vector3 ShortestEnd(Vector3 from, Vector3 to)
        {
            float Wrap(float d) => (d % 360 + 540) % 360 - 180;
            return from + new Vector3(Wrap(to.x - from.x), Wrap(to.y - from.y), Wrap(to.z - from.z));
        }

        /// <summary>Tweens one axis (0 = x, 1 = y) and leaves the others to whatever else moves them.</summary>
        internal static Tweener Axis(object target, float duration, Func<Vector3> get, Action<Vector3> set, int axis, float end) =>
            Float(target, duration, () => axis == 0 ? get().x : get().y, a =>
            {
                Vector3 v = get();
                if (axis == 0) v.x = a;
                else v.y = a;
                set(v);
            }, end);

        internal static Tweener Alpha(object target, float duration, Func<Color> get, Action<Color> set, float end) =>
            Float(target, duration, () => get().a, a =>
            {
                Color c = get();
                c.a = a;
                set(c);
            }, end);
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Tweens.Vector(target, duration, () => target.position, v => target.position = v, _ => endValue);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration) =>
            Tweens.Axis(target, duration, () => target.position, v => target.position = v, 0, endValue);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            Tweens.Axis(target, duration, () => target.position, v => target.position = v, 1, endValue);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            Tweens.Vector(target, duration, () => target.localPosition, v => target.localPosition = v, _ => endValue);

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) =>
            Tweens.Axis(target, duration, () => target.localPosition, v => target.localPosition = v, 0, endValue);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            Tweens.Axis(target, duration, () => target.localPosition, v => target.localPosition = v, 1, endValue);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.LocalAxisAdd)
            {
                Quaternion start = Quaternion.identity;
                Tweener tw = Tweens.Vector(target, duration, () => Vector3.zero,
                    v => target.localRotation = start * Quaternion.Euler(v.x, v.y, v.z), _ => endValue);
                Action begin = tw.begin;
                tw.begin = () =>
                {
                    start = target.localRotation;
                    begin();
                };
                return tw;
            }
            return Tweens.Vector(target, duration, () => target.eulerAngles, v => target.eulerAngles = v,
                f => mode == RotateMode.FastBeyond360 ? endValue : Tweens.ShortestEnd(f, endValue));
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return Tweens.Vector(target, duration, () => Signed(target.localEulerAngles), v => target.localEulerAngles = v,
                f => Tweens.ShortestEnd(f, endValue));
        }

        private static Vector3 Signed(Vector3 e)
        {
            float S(float a) => a > 180 ? a - 360 : a;
            return new Vector3(S(e.x), S(e.y), S(e.z));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Tweens.Vector(target, duration, () => target.localScale, v => target.localScale = v, _ => endValue);

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            Tweens.Wave(target, duration, () => target.localPosition, v => target.localPosition = v, t => Tweens.Punch(punch, t, vibrato));

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            Tweens.Wave(target, duration, () => target.localScale, v => target.localScale = v, t => Tweens.Punch(punch, t, vibrato));

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            Tweens.Wave(target, duration, () => target.localEulerAngles, v => target.localEulerAngles = v, t => Tweens.Punch(punch, t, vibrato));

        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness) =>
            Tweens.Wave(target, duration, () => target.localPosition, v => target.localPosition = v,
                t => Tweens.Shake(new Vector3(strength, strength, 0), t));

        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato = 10, float randomness = 90,
            bool fadeOut = true) =>
            Tweens.Wave(target, duration, () => target.localScale, v => target.localScale = v,
                t => Tweens.Shake(new Vector3(strength, strength, strength), t));

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration) =>
            Tweens.Float(target, duration, () => target.orthographicSize, v => target.orthographicSize = v, endValue);

        public static Tweener DOShakePosition(this Camera target, float duration, float strength, int vibrato, float randomness, bool fadeOut) =>
            target.DOShakePosition(duration, new Vector3(strength, strength, 0), vibrato, randomness, fadeOut);

        public static Tweener DOShakePosition(this Camera target, float duration, Vector3 strength, int vibrato, float randomness, bool fadeOut) =>
            Tweens.Wave(target, duration, () => target.transform.localPosition, v => target.transform.localPosition = v,
                t => Tweens.Shake(strength, t));

        public static Tweener DOFade(this Material target, float endValue, float duration) =>
            Tweens.Alpha(target, duration, () => target.color, c => target.color = c, endValue);

        public static int DOKill(this Component target, bool complete = false)
        {
            List<Tween> tweens = TweenRunner.All.Where(t => t.target == (object)target && !t.killed).ToList();
            foreach (Tween t in tweens) t.Kill(complete);
            return tweens.Count;
        }

        public static int DOPause(this Component target)
        {
            List<Tween> tweens = TweenRunner.All.Where(t => t.target == (object)target && !t.killed).ToList();
            foreach (Tween t in tweens) t.paused = true;
            return tweens.Count;
        }
    }

    public static class ShortcutExtensions43
    {
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            Tweens.Alpha(target, duration, () => target.color, c => target.color = c, endValue);
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            Tweens.Vector(target, duration, () => target.anchoredPosition, v => target.anchoredPosition = v,
                f => new Vector3(endValue, f.y));

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            Tweens.Vector(target, duration, () => target.anchoredPosition, v => target.anchoredPosition = v,
                f => new Vector3(f.x, endValue));

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Tweens.Alpha(target, duration, () => target.color, c => target.color = c, endValue);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            Tweens.Float(target, duration, () => target.fillAmount, v => target.fillAmount = v, endValue);

        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            Tweener tw = new Tweener { target = target, duration = duration, ease = Ease.Linear };
            tw.apply = (t, loop) => target.text = endValue.Substring(0, (int)Math.Round(endValue.Length * Math.Min(1, t)));
            return tw;
        }
    }
}
