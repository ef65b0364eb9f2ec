// Stand-in for the DOTween tween library (DG.Tweening): tweens really interpolate, stepped every frame by a
// hidden engine object; each takes its start value when it starts, after its delay or when its sequence reaches it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum Ease
    {
        OutQuad,
        Linear,
        InBack,
        OutBack
    }

    public class Tween
    {
        internal Object target;
        internal float delay, duration, time;
        internal int loops = 1;
        internal Ease ease;
        internal Action onComplete, onUpdate, begin;
        internal Action<float> apply;
        internal bool killed, started, completed;

        public void Kill() => killed = true;

        internal float Length => delay + duration;

        /// Puts the tween at time t of one loop, starting it on the way.
        internal virtual void Goto(float t)
        {
            if (completed || t < delay)
                return;
            if (!started)
            {
                started = true;
                begin?.Invoke();
            }
            float progress = duration > 0f ? Math.Min(1f, (t - delay) / duration) : 1f;
            apply?.Invoke(Eased(progress));
            onUpdate?.Invoke();
            completed = progress >= 1f;
        }

        internal virtual void Rewind() => started = completed = false;

        float Eased(float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InBack: return t * t * ((s + 1f) * t - s);
                case Ease.OutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
                default: return t * (2f - t);
            }
        }

        /// Returns true once the tween is done: completed, killed, or its target destroyed.
        internal bool Step(float dt)
        {
            if (killed || (!(target is null) && target == null))
                return true;
            time += dt;
            while (loops != 1 && Length > 0f && time >= Length)
            {
                Goto(Length);
                time -= Length;
                loops = loops < 0 ? loops : loops - 1;
                Rewind();
            }
            Goto(time);
            if (!completed)
                return false;
            onComplete?.Invoke();
            return true;
        }
    }

    public class Tweener : Tween
    {
    }

    public class Sequence : Tween
    {
        readonly List<(float at, Tween tween, Action callback)> _items = new List<(float, Tween, Action)>();
        readonly HashSet<int> _fired = new HashSet<int>();
        float _lastStart;

        Sequence Add(float at, Tween tween, Action callback)
        {
            if (tween != null)
            {
                DOTween.active.Remove(tween);
                target = target ?? tween.target;
            }
            _items.Add((at, tween, callback));
            duration = Math.Max(duration, at + (tween?.Length ?? 0f));
            return this;
        }

        public Sequence Append(Tween tween) => Add(_lastStart = duration, tween, null);

        public Sequence Join(Tween tween) => Add(_lastStart, tween, null);

        public Sequence AppendInterval(float interval) => Add(duration + interval, null, null);

        public Sequence AppendCallback(Action callback) => Add(duration, null, callback);

        internal override void Goto(float t)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                var (at, tween, callback) = _items[i];
                if (t - delay < at)
                    continue;
                if (callback != null && _fired.Add(i))
                    callback();
                tween?.Goto(t - delay - at);
            }
            onUpdate?.Invoke();
            completed = t >= Length;
        }

        internal override void Rewind()
        {
            _fired.Clear();
            foreach (var item in _items)
                item.tween?.Rewind();
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();
        static TweenRunner _runner;

        class TweenRunner : MonoBehaviour
        {
            void Update()
            {
                foreach (var tween in active.ToList())
                    if (tween.Step(Time.deltaTime))
                        active.Remove(tween);
            }
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            if (_runner == null)
            {
                active.Clear();
                var go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                _runner = go.AddComponent<TweenRunner>();
            }
            active.Add(tween);
            return tween;
        }

        /// A tween from the value that get gives when the tween starts; at(start, eased progress) gives each value.
        internal static Tweener Make<T>(Object target, Func<T> get, Action<T> set, Func<T, float, T> at, float duration)
        {
            var tween = new Tweener { target = target, duration = duration };
            T from = default;
            tween.begin = () => from = get();
            tween.apply = e => set(at(from, e));
            return Add(tween);
        }

        public static Sequence Sequence() => Add(new Sequence());

        public static Tweener To(Func<int> getter, Action<int> setter, int endValue, float duration)
        {
            return Make(null, getter, setter, (a, e) => (int)Math.Round(a + (endValue - a) * e), duration);
        }

        public static void Kill(Object target)
        {
            foreach (var tween in active.Where(t => ReferenceEquals(t.target, target)))
                tween.Kill();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// -1 loops forever.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops;
            return t;
        }

        public static T OnComplete<T>(this T t, Action action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, Action action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        /// Tweens play by themselves; Play only hands the tween back.
        public static T Play<T>(this T t) where T : Tween => t;
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float e) => a + (b - a) * e;

        static Vector3 Lerp(Vector3 a, Vector3 b, float e) => a + (b - a) * e;

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, () => target.position, v => target.position = v, (a, e) => Lerp(a, endValue, e), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, () => target.localScale, v => target.localScale = v, (a, e) => Lerp(a, endValue, e), duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration) => target.DOScale(Vector3.one * endValue, duration);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.localScale.x, x => target.localScale = new Vector3(x, target.localScale.y, target.localScale.z), (a, e) => Lerp(a, endValue, e), duration);
        }

        /// Shakes the scale around its start by punch, dying down to the start by the end.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            // elasticity is ignored here, whereas DOTween uses it to set how far the punch swings
            // back past the start.
            return DOTween.Make(target, () => target.localScale, v => target.localScale = v, (a, e) => a + punch * ((1f - e) * (float)Math.Sin(e * vibrato * Math.PI)), duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), (a, e) => Lerp(a, endValue, e), duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), (a, e) => Lerp(a, endValue, e), duration);
        }

        static Tweener Fade(Object target, Func<Color> get, Action<Color> set, float endValue, float duration)
        {
            return DOTween.Make(target, () => get().a, a => set(new Color(get().r, get().g, get().b, a)), (a, e) => Lerp(a, endValue, e), duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) => Fade(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) => Fade(target, () => target.color, c => target.color = c, endValue, duration);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.fillAmount, f => target.fillAmount = f, (a, e) => Lerp(a, endValue, e), duration);
        }

        /// Kills the tweens made on this component.
        public static void DOKill(this Component target, bool complete = false) => DOTween.Kill(target);
    }
}
