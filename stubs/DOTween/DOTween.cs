// Stand-in for DOTween (DG.Tweening; not served by NuGet): tweens of a float that advance with the player
// loop and call onComplete when they end; a zero duration ends on the next frame.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// This stub has only two ease types, while DOTween offers many more.
    /// </summary>
    public enum Ease
    {
        Linear,
        InOutQuad,
    }

    public class Tween
    {
        public TweenCallback onComplete;
        internal DOGetter<float> getter;
        internal DOSetter<float> setter;
        internal float start;
        internal float end;
        internal float duration;
        internal float elapsed;
        internal bool started;
        /// <summary>
        /// A tween left without SetEase is Linear in this stub, while DOTween's default ease is
        /// OutQuad.
        /// </summary>
        internal Ease ease;
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            Tweener tween = new Tweener { getter = getter, setter = setter, end = endValue, duration = duration };
            tweens.Add(tween);
            return tween;
        }

        internal static void Step(float deltaTime)
        {
            foreach (Tween tween in tweens.ToList())
            {
                if (!tween.started)
                {
                    tween.start = tween.getter();
                    tween.started = true;
                }
                tween.elapsed += deltaTime;
                float t = tween.duration <= 0 ? 1 : Math.Min(1, tween.elapsed / tween.duration);
                float eased = tween.ease == Ease.InOutQuad ? (t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t)) : t;
                try
                {
                    tween.setter(tween.start + (tween.end - tween.start) * eased);
                    if (t >= 1)
                    {
                        tweens.Remove(tween);
                        tween.onComplete?.Invoke();
                    }
                }
                catch (Exception e)
                {
                    tweens.Remove(tween);
                    PlayerLoop.Report(e);
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMoveZ(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.position.z, z => target.position = new Vector3(target.position.x, target.position.y, z), endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.localPosition.y, y => target.localPosition.y = y, endValue, duration);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration)
        {
            return DOTween.To(() => target.localPosition.z, z => target.localPosition.z = z, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return DOTween.To(() => target.color.a, a => target.color.a = a, endValue, duration);
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return DOTween.To(() => target.GetFloat(property), f => target.SetFloat(property, f), endValue, duration);
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}
