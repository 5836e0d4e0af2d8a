// Replacement for the DOTween library (namespace DG.Tweening), which no registry here serves: the
// tweens that the scripts start, run frame by frame by a runner object in the scene.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear
    }

    /// <summary>Runs from the value at its start to the end value over its duration; stops when its target is destroyed.</summary>
    public class Tweener
    {
        readonly Object target;
        readonly float duration;
        readonly System.Action<float> apply;
        float elapsed;

        internal Tweener(Object target, float duration, System.Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
            TweenRunner.Add(this);
        }

        /// <summary>Linear is the only ease, and the one every tween runs by.</summary>
        public Tweener SetEase(Ease ease)
        {
            return this;
        }

        /// <summary>False once the tween is over.</summary>
        internal bool Step()
        {
            if (target == null)
            {
                return false;
            }
            elapsed += Time.deltaTime;
            apply(elapsed / duration);
            return elapsed < duration;
        }
    }

    class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Add(Tweener tween)
        {
            if (instance == null)
            {
                instance = new GameObject("[DOTween]").AddComponent<TweenRunner>();
            }
            instance.tweens.Add(tween);
        }

        void Update()
        {
            tweens.RemoveAll(tween => !tween.Step());
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            float start = target.localScale.x;
            return new Tweener(target, duration, t =>
            {
                Vector3 scale = target.localScale;
                scale.x = Mathf.Lerp(start, endValue, t);
                target.localScale = scale;
            });
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            Color start = target.color;
            return new Tweener(target, duration, t =>
            {
                target.color = new Color(Mathf.Lerp(start.r, endValue.r, t), Mathf.Lerp(start.g, endValue.g, t), Mathf.Lerp(start.b, endValue.b, t), Mathf.Lerp(start.a, endValue.a, t));
            });
        }

        /// <summary>
        /// Moves the camera by random offsets up to strength, rounded to whole values when snapping,
        /// and puts it back at its end. Vibrato and randomness are not modelled.
        /// </summary>
        public static Tweener DOShakePosition(this Camera target, float duration, float strength, int vibrato, float randomness, bool snapping)
        {
            Vector3 start = target.transform.position;
            return new Tweener(target, duration, t =>
            {
                Vector2 offset = Random.insideUnitCircle * strength;
                if (snapping)
                {
                    offset = new Vector2(Mathf.Round(offset.x), Mathf.Round(offset.y));
                }
                target.transform.position = t < 1f ? start + (Vector3)offset : start;
            });
        }
    }
}
