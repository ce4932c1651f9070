// Stand-in for the DOTween plug-in (DG.Tweening): tweens stepped once a frame from Engine.Tick on scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only four eases, whereas the library's Ease enum has many more, such as InQuad, OutBounce
    /// and OutElastic; in this stub, any value outside these four falls to the linear branch of
    /// Evaluate.
    /// </summary>
    public enum Ease
    {
        Linear, OutQuad, InBack, InOutSine
    }

    /// <summary>
    /// There is no Incremental value, which the library's LoopType has alongside Restart and Yoyo.
    /// </summary>
    public enum LoopType
    {
        Restart, Yoyo
    }

    // Reads its start value at its first update, then moves to the end value over its duration with its ease.
    public sealed class Tweener
    {
        private static readonly List<Tweener> active = new();
        private static bool hooked;

        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onComplete;
        internal bool completed, killed;
        internal Action<float> apply;
        internal Action<bool> applyExact;

        private bool Finished => completed || killed;
        private bool TargetDestroyed => target is not null && target == null;

        internal Tweener Launch()
        {
            if (TargetDestroyed)
            {
                killed = true;
            }
            else if (duration <= 0f)
            {
                // Set at once; OnComplete, attached after this, then runs at once too.
                applyExact(true);
                completed = true;
            }
            else
            {
                if (!hooked)
                {
                    Engine.Tick += Step;
                    hooked = true;
                }
                active.Add(this);
            }
            return this;
        }

        private static void Step()
        {
            // Tweens made by a callback during this step wait for the next frame.
            float deltaTime = Time.deltaTime;
            int count = active.Count;
            for (int i = 0; i < count; i++)
            {
                if (!active[i].Finished)
                {
                    active[i].Advance(deltaTime);
                }
            }
            active.RemoveAll(t => t.Finished);
        }

        private void Advance(float deltaTime)
        {
            if (TargetDestroyed)
            {
                killed = true;
                return;
            }
            try
            {
                elapsed += deltaTime;
                if (loops > 0 && elapsed >= duration * loops - 1e-5f)
                {
                    // A yoyo with an even number of loops ends back at the start.
                    applyExact(loopType != LoopType.Yoyo || loops % 2 == 1);
                    completed = true;
                }
                else
                {
                    if (loops < 0 && elapsed >= 2f * duration)
                    {
                        // Endless: keep the clock small, two loops at a time so a yoyo keeps its direction.
                        elapsed %= 2f * duration;
                    }
                    int cycle = (int)(elapsed / duration);
                    float position = (elapsed - cycle * duration) / duration;
                    apply(Evaluate(loopType == LoopType.Yoyo && cycle % 2 == 1 ? 1f - position : position));
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                killed = true;
                return;
            }
            if (completed)
            {
                Complete();
            }
        }

        internal void Complete()
        {
            TweenCallback callback = onComplete;
            onComplete = null;
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        private float Evaluate(float t) => ease switch
        {
            Ease.OutQuad => -t * (t - 2f),
            Ease.InBack => t * t * ((1.70158f + 1f) * t - 1.70158f),
            Ease.InOutSine => -0.5f * (MathF.Cos(MathF.PI * t) - 1f),
            _ => t,
        };
    }

    public static class TweenSettingsExtensions
    {
        public static Tweener SetEase(this Tweener tween, Ease ease)
        {
            tween.ease = ease;
            return tween;
        }

        // loops -1 repeats forever (and never completes).
        public static Tweener SetLoops(this Tweener tween, int loops, LoopType loopType)
        {
            tween.loops = loops == 0 ? 1 : Math.Max(loops, -1);
            tween.loopType = loopType;
            return tween;
        }

        // Runs once when the tween ends, not when it is dropped because its target was destroyed.
        public static Tweener OnComplete(this Tweener tween, TweenCallback action)
        {
            tween.onComplete = action;
            if (tween.completed)
            {
                tween.Complete();
            }
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            To(target, () => target.position, v => target.position = v, endValue, duration, Vector3.LerpUnclamped);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Vector3.LerpUnclamped);

        // Rotations turn the short way round on each axis.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            To(target, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration, Vector3.LerpUnclamped, ShortestEuler);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration) =>
            To(target, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), endValue, duration, Vector3.LerpUnclamped, ShortestEuler);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            To(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration, Vector3.LerpUnclamped);

        public static Tweener DOColor(this Material target, Color endValue, float duration) =>
            To(target, () => target.color, v => target.color = v, endValue, duration, Color.LerpUnclamped);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            To(target, () => target.alpha, v => target.alpha = v, endValue, duration, Lerp);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            To(target, () => target.color.a, v => target.color = WithAlpha(target.color, v), endValue, duration, Lerp);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            To(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration, Lerp);

        private static Tweener To<T>(UnityEngine.Object target, Func<T> get, Action<T> set, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> adjustEnd = null)
        {
            T start = default;
            bool started = false;
            void Begin()
            {
                if (!started)
                {
                    started = true;
                    start = get();
                    end = adjustEnd == null ? end : adjustEnd(start, end);
                }
            }
            return new Tweener
            {
                target = target,
                duration = duration,
                apply = position =>
                {
                    Begin();
                    set(lerp(start, end, position));
                },
                applyExact = atEnd =>
                {
                    Begin();
                    set(atEnd ? end : start);
                },
            }.Launch();
        }

        private static float Lerp(float a, float b, float t) => a + (b - a) * t;

        private static Color WithAlpha(Color color, float alpha)
        {
            color.a = alpha;
            return color;
        }

        // The end angles moved by whole turns to within half a turn of the start.
        private static Vector3 ShortestEuler(Vector3 start, Vector3 end) =>
            new Vector3(start.x + DeltaAngle(start.x, end.x), start.y + DeltaAngle(start.y, end.y), start.z + DeltaAngle(start.z, end.z));

        private static float DeltaAngle(float from, float to)
        {
            float delta = (to - from) % 360f;
            return delta > 180f ? delta - 360f : delta < -180f ? delta + 360f : delta;
        }
    }
}
