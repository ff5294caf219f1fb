// Stand-in for DOTween (DG.Tweening), the tween library: tweens move, scale or fade their target
// over their duration as frames pass, eased, and call onComplete once at the end; Kill stops them
// without completing; shake and punch end where they began. A hidden "[DOTween]" object ticks
// them every frame. Only the members the scripts call are here.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Every tween sits in one static list that the runner object, made on the first To, ticks each
    /// frame; a tween whose time reaches 1 is taken out of the list before its onComplete runs, and
    /// Kill removes it from the same list.
    /// </summary>
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InOutSine,
        OutBack,
    }

    public class Tween
    {
        public TweenCallback onComplete;
        internal object target;
        internal float duration;
        internal float elapsed;
        /// <summary>
        /// Tweens start Linear here, while DOTween's own default ease is OutQuad.
        /// </summary>
        internal Ease ease = Ease.Linear;
        internal AnimationCurve curve;
        internal Action<float> apply;

        float Eased(float t)
        {
            if (curve != null) return curve.Evaluate(t);
            switch (ease)
            {
                case Ease.InOutSine:
                    return -(float)(Math.Cos(Math.PI * t) - 1) / 2;
                case Ease.OutBack:
                    const float c1 = 1.70158f;
                    float u = t - 1;
                    return 1 + (c1 + 1) * u * u * u + c1 * u * u;
                default:
                    return t;
            }
        }

        /// <summary>Advances the tween; true once it has ended.</summary>
        internal bool Tick(float dt)
        {
            elapsed += dt;
            float t = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
            apply(Eased(t));
            return t >= 1;
        }

        internal void Complete()
        {
            if (onComplete == null) return;
            try
            {
                onComplete();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static GameObject runner;

        class Runner : MonoBehaviour
        {
            void Update()
            {
                foreach (var tween in tweens.ToArray())
                {
                    if (!tweens.Contains(tween) || !tween.Tick(Time.deltaTime)) continue;
                    tweens.Remove(tween);
                    tween.Complete();
                }
            }
        }

        /// <summary>Stops the target's tweens; with complete, they jump to their end first.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            var killed = tweens.Where(t => t.target == targetOrId).ToArray();
            foreach (var tween in killed)
            {
                tweens.Remove(tween);
                if (!complete) continue;
                tween.apply(1);
                tween.Complete();
            }
            return killed.Length;
        }

        internal static Tweener To(object target, float duration, Action<float> apply)
        {
            if (runner == null)
            {
                runner = new GameObject("[DOTween]");
                runner.AddComponent<Runner>();
            }
            var tween = new Tweener { target = target, duration = duration, apply = apply };
            tweens.Add(tween);
            return tween;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            t.curve = animCurve;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static readonly System.Random shake = new System.Random(0);

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        /// <summary>
        /// snapping is ignored here; in DOTween it rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = target.position;
            return DOTween.To(target, duration, e => target.position = from + (endValue - from) * e);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localPosition;
            return DOTween.To(target, duration, e => target.localPosition = from + (endValue - from) * e);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            Vector3 from = target.localPosition;
            return DOTween.To(target, duration, e => target.localPosition = new Vector3(from.x + (endValue - from.x) * e, target.localPosition.y, target.localPosition.z));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            Vector3 from = target.localPosition;
            return DOTween.To(target, duration, e => target.localPosition = new Vector3(target.localPosition.x, from.y + (endValue - from.y) * e, target.localPosition.z));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = target.localScale;
            return DOTween.To(target, duration, e => target.localScale = from + (endValue - from) * e);
        }

        /// <summary>
        /// vibrato and randomness are ignored, and the offsets come from a generator seeded with 0,
        /// so every run shakes the same way.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness)
        {
            Vector3 from = target.localPosition;
            return DOTween.To(target, duration, e =>
            {
                float s = strength * (1 - e);
                target.localPosition = from + new Vector3((float)(shake.NextDouble() * 2 - 1) * s, (float)(shake.NextDouble() * 2 - 1) * s, 0);
            });
        }

        /// <summary>
        /// elasticity is ignored here, though DOTween uses it to shape the punch.
        /// </summary>
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            Vector3 from = target.localPosition;
            return DOTween.To(target, duration, e => target.localPosition = from + punch * ((float)Math.Sin(e * Math.PI * vibrato) * (1 - e)));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float from = target.color.a;
            return DOTween.To(target, duration, e =>
            {
                Color c = target.color;
                target.color = new Color(c.r, c.g, c.b, from + (endValue - from) * e);
            });
        }
    }
}
