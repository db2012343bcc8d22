// A small working replacement for the DOTween tweening library: the tweens, settings and state
// that the game's scripts use, advanced once a frame by an updater that survives scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        public bool active = true;
        public bool playedOnce;
        public float position;
        public TweenCallback onComplete;

        internal object target;
        internal float duration;
        internal bool unscaled;
        internal AnimationCurve ease;
        internal Func<Action<float>> start;
        private Action<float> apply;
        private bool complete;

        public bool IsComplete()
        {
            return complete;
        }

        public int CompletedLoops()
        {
            return complete ? 1 : 0;
        }

        internal void Update()
        {
            // The start value is read at the first update, not when the tween is made.
            if (apply == null)
            {
                apply = start();
            }
            playedOnce = true;
            position = Math.Min(position + (unscaled ? Time.unscaledDeltaTime : Time.deltaTime), duration);
            float p = position / duration;
            // With no SetEase the progress here is linear, unlike DOTween, which eases new tweens
            // with OutQuad by default.
            apply(ease == null ? p : ease.Evaluate(p));
            if (position >= duration)
            {
                complete = true;
                onComplete?.Invoke();
                active = false;
            }
        }
    }

    public class Tweener : Tween
    {
        public Tweener SetEase(AnimationCurve animCurve)
        {
            ease = animCurve;
            return this;
        }

        public Tweener SetUpdate(bool isIndependentUpdate)
        {
            unscaled = isIndependentUpdate;
            return this;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static GameObject updater;

        internal static Tweener To(object target, float duration, Func<Action<float>> start)
        {
            if (updater == null)
            {
                updater = new GameObject("[DOTween]");
                updater.AddComponent<TweenUpdater>();
                UnityEngine.Object.DontDestroyOnLoad(updater);
            }
            Tweener t = new Tweener { target = target, duration = duration, start = start };
            tweens.Add(t);
            return t;
        }

        internal static void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active)
                {
                    t.Update();
                }
            }
            tweens.RemoveAll(t => !t.active);
        }

        internal static int Kill(object target)
        {
            int n = 0;
            foreach (Tween t in tweens)
            {
                if (t.active && t.target == target)
                {
                    t.active = false;
                    n++;
                }
            }
            return n;
        }
    }

    internal class TweenUpdater : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Update();
        }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target)
        {
            return DOTween.Kill(target);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return DOTween.To(target, duration, () =>
            {
                float from = target.fillAmount;
                return k => target.fillAmount = from + (endValue - from) * k;
            });
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return DOTween.To(target, duration, () =>
            {
                Color from = target.color;
                return k => target.color = Color.Lerp(from, endValue, k);
            });
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return DOTween.To(target, duration, () =>
            {
                Color from = target.color;
                return k =>
                {
                    Color c = target.color;
                    c.a = from.a + (endValue - from.a) * k;
                    target.color = c;
                };
            });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.To(target, duration, () =>
            {
                float from = target.alpha;
                return k => target.alpha = from + (endValue - from) * k;
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOTween.To(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return k => target.localScale = Vector3.Lerp(from, Vector3.one * endValue, k);
            });
        }
    }
}
