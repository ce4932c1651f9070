// Stand-in for the DOTween plug-in (namespace DG.Tweening): the DO... shortcuts the game scripts
// call on Transform, Material, CanvasGroup, Image and Text, with SetEase, SetLoops and OnComplete.
// Tweens run on scaled time, stepped once a frame from the engine's Tick.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InBack,
        OutBack,
        InOutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>
    /// A running animation of one value. It reads its start value on its first update (the frame
    /// it was made in, or the next one when made during the tween step), then moves to the end
    /// value over its duration with its ease.
    /// </summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal TweenCallback onComplete;
        internal float elapsed;
        internal bool started;
        internal bool completed;
        internal bool killed;

        internal bool Finished
        {
            get { return completed || killed; }
        }

        /// <summary>Reads the start value.</summary>
        internal abstract void Begin();

        /// <summary>Sets the value at an eased position, 0 the start and 1 the end.</summary>
        internal abstract void Apply(float position);

        /// <summary>Sets exactly the start (false) or the end (true) value.</summary>
        internal abstract void ApplyExact(bool end);
    }

    public abstract class Tweener : Tween
    {
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly Func<T, T, T> adjustEnd;
        private T start;
        private T end;

        internal ValueTweener(object target, Func<T> getter, Action<T> setter, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> adjustEnd = null)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            this.lerp = lerp;
            this.adjustEnd = adjustEnd;
        }

        internal override void Begin()
        {
            start = getter();
            if (adjustEnd != null)
            {
                end = adjustEnd(start, end);
            }
        }

        internal override void Apply(float position)
        {
            setter(lerp(start, end, position));
        }

        internal override void ApplyExact(bool atEnd)
        {
            setter(atEnd ? end : start);
        }
    }

    /// <summary>
    /// Steps every live tween once a frame.
    /// </summary>
    internal static class TweenRunner
    {
        private const float Epsilon = 1e-5f;
        private static readonly List<Tween> active = new List<Tween>();
        private static bool hooked;

        internal static T Launch<T>(T tween) where T : Tween
        {
            if (IsTargetDestroyed(tween))
            {
                tween.killed = true;
                return tween;
            }
            if (tween.duration <= 0f)
            {
                // A zero duration sets the end value at once; OnComplete, attached after this,
                // then runs at once too.
                tween.started = true;
                tween.Begin();
                tween.ApplyExact(true);
                tween.completed = true;
                return tween;
            }
            if (!hooked)
            {
                Engine.Tick += Step;
                hooked = true;
            }
            active.Add(tween);
            return tween;
        }

        private static void Step()
        {
            float deltaTime = Time.deltaTime;
            // Tweens made by a callback during this step wait for the next frame.
            int count = active.Count;
            for (int i = 0; i < count; i++)
            {
                Tween tween = active[i];
                if (!tween.Finished)
                {
                    Advance(tween, deltaTime);
                }
            }
            active.RemoveAll(t => t.Finished);
        }

        private static void Advance(Tween tween, float deltaTime)
        {
            if (IsTargetDestroyed(tween))
            {
                tween.killed = true;
                return;
            }
            try
            {
                if (!tween.started)
                {
                    tween.started = true;
                    tween.Begin();
                }
                tween.elapsed += deltaTime;
                float duration = tween.duration;
                if (tween.loops > 0 && tween.elapsed >= duration * tween.loops - Epsilon)
                {
                    // A yoyo with an even number of loops ends back at the start.
                    bool endsBackward = tween.loopType == LoopType.Yoyo && (tween.loops - 1) % 2 == 1;
                    tween.ApplyExact(!endsBackward);
                    tween.completed = true;
                }
                else
                {
                    if (tween.loops < 0 && tween.elapsed >= 2f * duration)
                    {
                        // Endless: keep the clock small, two loops at a time so a yoyo keeps
                        // its direction.
                        tween.elapsed %= 2f * duration;
                    }
                    int cycle = (int)(tween.elapsed / duration);
                    float position = (tween.elapsed - cycle * duration) / duration;
                    if (tween.loopType == LoopType.Yoyo && cycle % 2 == 1)
                    {
                        position = 1f - position;
                    }
                    tween.Apply(Evaluate(tween.ease, position));
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                tween.killed = true;
                return;
            }
            if (tween.completed)
            {
                Complete(tween);
            }
        }

        internal static void Complete(Tween tween)
        {
            TweenCallback callback = tween.onComplete;
            tween.onComplete = null;
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                // As DOTween does: a failing callback is logged, the other tweens go on.
                Debug.LogError(e.ToString());
            }
        }

        private static bool IsTargetDestroyed(Tween tween)
        {
            UnityEngine.Object unityObject = tween.target as UnityEngine.Object;
            return !ReferenceEquals(unityObject, null) && unityObject == null;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float back = 1.70158f;
            const float halfPi = MathF.PI * 0.5f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - MathF.Cos(t * halfPi);
                case Ease.OutSine:
                    return MathF.Sin(t * halfPi);
                case Ease.InOutSine:
                    return -0.5f * (MathF.Cos(MathF.PI * t) - 1f);
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return -t * (t - 2f);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    {
                        float u = t - 1f;
                        return u * u * u + 1f;
                    }
                case Ease.InOutCubic:
                    {
                        if (t < 0.5f)
                        {
                            return 4f * t * t * t;
                        }
                        float u = 2f * t - 2f;
                        return 0.5f * u * u * u + 1f;
                    }
                case Ease.InBack:
                    return t * t * ((back + 1f) * t - back);
                case Ease.OutBack:
                    {
                        float u = t - 1f;
                        return u * u * ((back + 1f) * u + back) + 1f;
                    }
                case Ease.InOutBack:
                    {
                        const float s = back * 1.525f;
                        float u = t * 2f;
                        if (u < 1f)
                        {
                            return 0.5f * (u * u * ((s + 1f) * u - s));
                        }
                        u -= 2f;
                        return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
                    }
                default:
                    return t;
            }
        }

        internal static float LerpFloat(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Vector3 LerpVector(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        internal static Color LerpColor(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        /// <summary>
        /// The end angles moved by whole turns to lie within half a turn of the start, per axis.
        /// </summary>
        internal static Vector3 ShortestEuler(Vector3 start, Vector3 end)
        {
            return new Vector3(start.x + DeltaAngle(start.x, end.x), start.y + DeltaAngle(start.y, end.y), start.z + DeltaAngle(start.z, end.z));
        }

        private static float DeltaAngle(float from, float to)
        {
            float delta = (to - from) % 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            else if (delta < -180f)
            {
                delta += 360f;
            }
            return delta;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        /// <summary>
        /// loops -1 repeats forever (and never completes).
        /// </summary>
        public static T SetLoops<T>(this T tween, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            tween.loops = loops == 0 ? 1 : (loops < 0 ? -1 : loops);
            tween.loopType = loopType;
            return tween;
        }

        /// <summary>
        /// Runs once when the tween ends (not when it is dropped because its target was destroyed).
        /// </summary>
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            if (tween.completed)
            {
                // Zero-duration tweens are already complete when this is attached.
                TweenRunner.Complete(tween);
            }
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return TweenRunner.Launch(new ValueTweener<Vector3>(target,
                () => target.position, v => target.position = v, endValue, duration, TweenRunner.LerpVector));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return TweenRunner.Launch(new ValueTweener<Vector3>(target,
                () => target.localPosition, v => target.localPosition = v, endValue, duration, TweenRunner.LerpVector));
        }

        /// <summary>
        /// Turns the world rotation to the euler angles, the short way round on each axis.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return TweenRunner.Launch(new ValueTweener<Vector3>(target,
                () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration,
                TweenRunner.LerpVector, TweenRunner.ShortestEuler));
        }

        /// <summary>
        /// Turns the local rotation to the euler angles, the short way round on each axis.
        /// </summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return TweenRunner.Launch(new ValueTweener<Vector3>(target,
                () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), endValue, duration,
                TweenRunner.LerpVector, TweenRunner.ShortestEuler));
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return TweenRunner.Launch(new ValueTweener<Vector3>(target,
                () => target.localScale, v => target.localScale = v, endValue, duration, TweenRunner.LerpVector));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return TweenRunner.Launch(new ValueTweener<Color>(target,
                () => target.color, v => target.color = v, endValue, duration, TweenRunner.LerpColor));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return TweenRunner.Launch(new ValueTweener<float>(target,
                () => target.alpha, v => target.alpha = v, endValue, duration, TweenRunner.LerpFloat));
        }

        /// <summary>
        /// Fades the alpha of the image's color.
        /// </summary>
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return TweenRunner.Launch(new ValueTweener<float>(target,
                () => target.color.a, v =>
                {
                    Color color = target.color;
                    color.a = v;
                    target.color = color;
                }, endValue, duration, TweenRunner.LerpFloat));
        }

        /// <summary>
        /// Fades the alpha of the text's color.
        /// </summary>
        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return TweenRunner.Launch(new ValueTweener<float>(target,
                () => target.color.a, v =>
                {
                    Color color = target.color;
                    color.a = v;
                    target.color = color;
                }, endValue, duration, TweenRunner.LerpFloat));
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return TweenRunner.Launch(new ValueTweener<float>(target,
                () => target.fillAmount, v => target.fillAmount = v, endValue, duration, TweenRunner.LerpFloat));
        }
    }
}
