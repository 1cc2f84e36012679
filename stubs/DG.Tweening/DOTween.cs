// Stand-in for DOTween (DG.Tweening): the tweens that the game calls move their values over the
// stand-in engine's frames; a tween whose target is destroyed stops.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal static readonly List<Tween> Active = new List<Tween>();
        internal float delay, elapsed;
        internal int loops = 1;
        internal bool killed;
        internal TweenCallback onComplete;

        internal abstract bool Dead { get; }
        // Moves the tween on by dt; true once it has ended.
        internal abstract bool Step(float dt);

        internal virtual void Rewind()
        {
            elapsed = 0;
            loops = 1;
        }

        internal bool Finish()
        {
            onComplete?.Invoke();
            return loops >= 0 && --loops <= 0;
        }

        internal static void Update(float dt)
        {
            foreach (var tween in Active.ToArray())
                if (!tween.killed && (tween.Dead || tween.Step(dt))) tween.killed = true;
            Active.RemoveAll(t => t.killed);
        }
    }

    public sealed class Tweener : Tween
    {
        internal readonly UnityEngine.Object target;
        readonly float _duration;
        readonly Func<Action<float>> _begin;
        Action<float> _apply;

        // begin reads the start value when the tween starts and gives the setter for a progress 0..1.
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            _duration = duration;
            _begin = begin;
            Active.Add(this);
        }

        internal override bool Dead => target == null;

        internal override bool Step(float dt)
        {
            elapsed += dt;
            if (elapsed < delay) return false;
            _apply ??= _begin();
            float progress = _duration <= 0 ? 1 : Math.Min(1, (elapsed - delay) / _duration);
            _apply(progress);
            if (progress < 1) return false;
            if (Finish()) return true;
            elapsed = delay; // the next loop starts without the delay
            return false;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> _items = new List<Tween>();
        int _index;

        internal Sequence() => Active.Add(this);

        internal override bool Dead => _index < _items.Count && _items[_index].Dead;

        public Sequence Append(Tween tween)
        {
            Active.Remove(tween);
            _items.Add(tween);
            return this;
        }

        internal override bool Step(float dt)
        {
            elapsed += dt;
            if (elapsed < delay) return false;
            for (; _index < _items.Count; _index++, dt = 0)
                if (!_items[_index].Step(dt)) return false;
            if (Finish()) return true;
            _index = 0;
            _items.ForEach(t => t.Rewind());
            return false;
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() => new Sequence();
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.loops = loops;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
            new Tweener(t, duration, () => { var start = t.localScale; return p => t.localScale = Vector3.Lerp(start, end, p); });

        public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(new Vector3(end, end, end), duration);

        public static Tweener DOScaleY(this Transform t, float end, float duration) =>
            new Tweener(t, duration, () => { float start = t.localScale.y; return p => t.localScale.y = Mathf.Lerp(start, end, p); });

        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration) =>
            new Tweener(t, duration, () => { var start = t.localPosition; return p => t.localPosition = Vector3.Lerp(start, end, p); });

        public static Tweener DOLocalMoveX(this Transform t, float end, float duration) =>
            new Tweener(t, duration, () => { float start = t.localPosition.x; return p => t.localPosition.x = Mathf.Lerp(start, end, p); });

        public static Tweener DOLocalMoveY(this Transform t, float end, float duration) =>
            new Tweener(t, duration, () => { float start = t.localPosition.y; return p => t.localPosition.y = Mathf.Lerp(start, end, p); });

        public static Tweener DOFade(this Graphic g, float end, float duration) =>
            new Tweener(g, duration, () => { float start = g.color.a; return p => g.color.a = Mathf.Lerp(start, end, p); });

        public static int DOKill(this Component target)
        {
            var killed = Tween.Active.FindAll(t => t is Tweener tweener && ReferenceEquals(tweener.target, target));
            killed.ForEach(t => t.killed = true);
            return killed.Count;
        }
    }
}
