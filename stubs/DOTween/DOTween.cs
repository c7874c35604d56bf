// A small working replacement for DOTween (DG.Tweening), written from what the game calls:
// tweens of position, scale, alpha and material floats, sequences, loops, eases, completion
// callbacks and unscaled updates. Host.RunFrame updates every playing tween once a frame.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear,
        InExpo,
        OutQuad
    }

    public enum LoopType
    {
        Restart
    }

    public abstract class Tween
    {
        internal float duration;
        internal int loops = 1;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled;
        internal TweenCallback onComplete;
        private float elapsed;
        private int loopsDone;

        /// <summary>Puts the tween at the given time of one loop.</summary>
        internal abstract void Goto(float time);
        internal abstract bool TargetGone { get; }

        /// <summary>False once the tween has ended.</summary>
        internal bool Advance(float unscaledDelta, float scaledDelta)
        {
            elapsed += unscaled ? unscaledDelta : scaledDelta;
            if (elapsed < duration)
            {
                Goto(elapsed);
                return true;
            }
            Goto(duration);
            if (loops < 0 || ++loopsDone < loops)
            {
                elapsed = duration > 0 ? elapsed % duration : 0;
                Goto(elapsed);
                return true;
            }
            onComplete?.Invoke();
            return false;
        }
    }

    public sealed class Tweener : Tween
    {
        private readonly UnityEngine.Object target;
        private readonly Func<Action<float>> begin;
        private Action<float> apply;

        /// <summary>begin reads the start value when the tween first plays and returns the setter.</summary>
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        internal override bool TargetGone { get { return target == null; } }

        internal override void Goto(float time)
        {
            if (apply == null) apply = begin();
            float k = duration <= 0 ? 1 : Math.Clamp(time / duration, 0, 1);
            switch (ease)
            {
                case Ease.Linear:
                    break;
                case Ease.InExpo:
                    k = k == 0 ? 0 : MathF.Pow(2, 10 * (k - 1));
                    break;
                default:
                    k = -k * (k - 2);
                    break;
            }
            apply(k);
        }
    }

    public sealed class Sequence : Tween
    {
        internal readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();

        internal override bool TargetGone { get { return items.Any(i => i.tween.TargetGone); } }

        /// <summary>
        /// A Sequence's own ease is never applied here, while DOTween eases a sequence's whole
        /// timeline.
        /// </summary>
        internal override void Goto(float time)
        {
            foreach ((float at, Tween tween) in items)
            {
                if (time >= at) tween.Goto(Math.Min(time - at, tween.duration));
            }
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> playing = new List<Tween>();

        public static void Init() { }

        public static Sequence Sequence() { return Play(new Sequence()); }

        internal static T Play<T>(T tween) where T : Tween
        {
            playing.Add(tween);
            return tween;
        }

        internal static void Nest(Tween tween) { playing.Remove(tween); }

        /// <summary>A tween whose target is destroyed stops without completing.</summary>
        internal static void Update(float scaledDelta, float unscaledDelta)
        {
            foreach (Tween t in playing.ToArray())
            {
                if (t.TargetGone || !t.Advance(unscaledDelta, scaledDelta)) playing.Remove(t);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>
        /// loopType is ignored, so every loop restarts from the start, whereas DOTween also plays
        /// Yoyo and Incremental loops.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        /// <summary>true: the tween runs on unscaled time, so it goes on while Time.timeScale is 0.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }

        public static Sequence Append(this Sequence s, Tween t) { return s.Insert(s.duration, t); }
        public static Sequence AppendInterval(this Sequence s, float interval) { s.duration += interval; return s; }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            DOTween.Nest(t);
            s.items.Add((atPosition, t));
            s.duration = Math.Max(s.duration, atPosition + t.duration);
            return s;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Play(new Tweener(target, duration, () =>
            {
                Vector3 from = target.position;
                return k => target.position = from + (endValue - from) * k;
            }));
        }

        public static Tweener DOScale(this Component target, float endValue, float duration)
        {
            return DOTween.Play(new Tweener(target, duration, () =>
            {
                Vector3 from = target.transform.localScale;
                return k => target.transform.localScale = from + (Vector3.one * endValue - from) * k;
            }));
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return DOTween.Play(new Tweener(target, duration, () =>
            {
                float from = target.color.a;
                return k => target.color.a = from + (endValue - from) * k;
            }));
        }

        public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
        {
            return DOTween.Play(new Tweener(target, duration, () =>
            {
                float from = target.color.a;
                return k => target.color.a = from + (endValue - from) * k;
            }));
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return DOTween.Play(new Tweener(target, duration, () =>
            {
                float from = target.GetFloat(property);
                return k => target.SetFloat(property, from + (endValue - from) * k);
            }));
        }
    }
}
