// Stand-in for DOTween's tween core (DG.Tweening: Tween, Tweener, Ease, LoopType, the settings and control
// extensions): a tween has a playhead that DOTween's driver advances every frame (scaled time unless
// SetUpdate(true)), with delay, loops (Restart / Yoyo / Incremental), easing, relative and From values,
// callbacks, and play / pause / backwards / restart / rewind / complete / goto / kill.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc,
        InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce,
        Flash, InFlash, OutFlash, InOutFlash
    }

    public enum LoopType { Restart, Yoyo, Incremental }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        public object id;
        public object target;
        public bool isBackwards;
        public TweenCallback onStart, onUpdate, onStepComplete, onComplete, onRewind, onKill;

        internal float duration, delay, elapsedDelay, position;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease easeType = Ease.OutQuad;
        internal bool autoKill = true, isIndependentUpdate, isRelative, isFrom;
        internal bool active = true, isPlaying = true, startupDone, playedOnce;

        internal Action startup;          // reads the start value (after the delay, or at once for From)
        internal Action<float, int> apply; // writes the value for an eased time and the loop index

        internal bool IsComplete => loops >= 0 && completedLoops >= loops;
        internal float FullPosition => completedLoops * duration + position;

        internal void DoStartup()
        {
            if (startupDone) return;
            startupDone = true;
            startup?.Invoke();
        }

        // Moves the playhead to a full position (loops included) and writes the value.
        internal void GotoFull(float full)
        {
            DoStartup();
            if (full < 0f) full = 0f;
            if (loops >= 0 && full >= duration * loops) { completedLoops = loops; position = 0f; }
            else if (duration <= 0f) { completedLoops = 0; position = 0f; }
            else { completedLoops = (int)(full / duration); position = full - completedLoops * duration; }

            int loop = completedLoops;
            float linear = duration > 0f ? position / duration : 1f;
            if (IsComplete) { loop = loops - 1; linear = 1f; }
            if (loopType == LoopType.Yoyo && loop % 2 == 1) linear = 1f - linear;
            apply?.Invoke(EaseCurve.Evaluate(easeType, linear), loopType == LoopType.Incremental ? loop : 0);
        }

        internal void Update(float dt)
        {
            if (!active || !isPlaying) return;
            if (!isBackwards && elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            if (!playedOnce) { playedOnce = true; DoStartup(); onStart?.Invoke(); }

            int loopsBefore = completedLoops;
            GotoFull(FullPosition + (isBackwards ? -dt : dt));
            onUpdate?.Invoke();
            if (completedLoops != loopsBefore) onStepComplete?.Invoke();

            if (isBackwards && FullPosition <= 0f) { isPlaying = false; onRewind?.Invoke(); }
            else if (!isBackwards && IsComplete) Finish();
        }

        private void Finish()
        {
            isPlaying = false;
            onComplete?.Invoke();
            if (autoKill) Kill();
        }

        public void Play()
        {
            if (!active || (!isBackwards && IsComplete) || (isBackwards && FullPosition <= 0f)) return;
            isPlaying = true;
        }

        public void Pause() { isPlaying = false; }

        public void PlayBackwards() { isBackwards = true; Play(); }

        public void Restart(bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (!active) return;
            if (changeDelayTo >= 0f) delay = changeDelayTo;
            Rewind(includeDelay);
            isPlaying = true;
        }

        public void Rewind(bool includeDelay = true)
        {
            if (!active) return;
            isPlaying = false;
            isBackwards = false;
            playedOnce = false;
            elapsedDelay = includeDelay ? 0f : delay;
            GotoFull(0f);
            onRewind?.Invoke();
        }

        // Jumps to the end (not for infinite loops), calls onComplete, and is killed if autoKill.
        public void Complete()
        {
            if (!active || loops < 0 || IsComplete) return;
            elapsedDelay = delay;
            GotoFull(duration * loops);
            Finish();
        }

        // Sends the playhead to a time (delay skipped), paused unless andPlay.
        public void Goto(float to, bool andPlay = false)
        {
            if (!active) return;
            bool wasComplete = IsComplete;
            elapsedDelay = delay;
            GotoFull(to);
            isPlaying = andPlay;
            if (!wasComplete && IsComplete) Finish();
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) Complete();
            if (!active) return;
            active = false;
            isPlaying = false;
            DOTween.Remove(this);
            onKill?.Invoke();
        }

        public bool IsActive() => active;
    }

    public class Tweener : Tween
    {
        // Turns the tween into a From tween: the target jumps to the end value (added to the current value if
        // isRelative) and tweens back to where it was.
        public Tweener From(bool isRelative = false)
        {
            isFrom = true;
            this.isRelative = isRelative;
            startupDone = false;
            GotoFull(0f);
            return this;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        /// <summary>
        /// This stub stores the delay whenever SetDelay is called, even on a tween that is already
        /// running. DOTween ignores SetDelay once the tween has started.
        /// </summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.easeType = ease; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKill = true) where T : Tween { t.autoKill = autoKill; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.isIndependentUpdate = isIndependentUpdate; return t; }
        /// <summary>
        /// This stub stores the flag at any time. DOTween ignores SetRelative on a tween that has
        /// already started. Here the flag is only read when startup or the getter runs, so it can
        /// still change a value that has not been read yet.
        /// </summary>
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.isRelative = isRelative; return t; }

        /// <summary>
        /// This stub applies the new loop count and type at any time, even mid-play. DOTween
        /// ignores SetLoops once the tween has started.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
    }

    // Robert Penner's easing equations, as DOTween uses them (overshoot 1.70158).
    internal static class EaseCurve
    {
        private const float Back = 1.70158f, BackInOut = Back * 1.525f;
        private const float PI = MathF.PI;

        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                // All four Flash eases run as plain Linear in this stub, with no flashing. In
                // DOTween they make the value flash back and forth.
                case Ease.Linear: case Ease.Flash: case Ease.InFlash: case Ease.OutFlash: case Ease.InOutFlash: return t;
                case Ease.InSine: return 1f - MathF.Cos(t * PI / 2f);
                case Ease.OutSine: return MathF.Sin(t * PI / 2f);
                case Ease.InOutSine: return -(MathF.Cos(PI * t) - 1f) / 2f;
                case Ease.InQuad: return In(t, 2); case Ease.OutQuad: case Ease.Unset: return Out(t, 2); case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InCubic: return In(t, 3); case Ease.OutCubic: return Out(t, 3); case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InQuart: return In(t, 4); case Ease.OutQuart: return Out(t, 4); case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InQuint: return In(t, 5); case Ease.OutQuint: return Out(t, 5); case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return t <= 0f ? 0f : MathF.Pow(2f, 10f * t - 10f);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
                case Ease.InOutExpo: return t <= 0f ? 0f : t >= 1f ? 1f : t < 0.5f ? MathF.Pow(2f, 20f * t - 10f) / 2f : (2f - MathF.Pow(2f, -20f * t + 10f)) / 2f;
                case Ease.InCirc: return 1f - MathF.Sqrt(1f - t * t);
                case Ease.OutCirc: return MathF.Sqrt(1f - (t - 1f) * (t - 1f));
                case Ease.InOutCirc: return t < 0.5f ? (1f - MathF.Sqrt(1f - 4f * t * t)) / 2f : (MathF.Sqrt(1f - MathF.Pow(-2f * t + 2f, 2f)) + 1f) / 2f;
                case Ease.InBack: return (Back + 1f) * t * t * t - Back * t * t;
                case Ease.OutBack: return 1f + (Back + 1f) * MathF.Pow(t - 1f, 3f) + Back * MathF.Pow(t - 1f, 2f);
                case Ease.InOutBack:
                    return t < 0.5f ? MathF.Pow(2f * t, 2f) * ((BackInOut + 1f) * 2f * t - BackInOut) / 2f
                        : (MathF.Pow(2f * t - 2f, 2f) * ((BackInOut + 1f) * (2f * t - 2f) + BackInOut) + 2f) / 2f;
                case Ease.InElastic: return t <= 0f || t >= 1f ? t : -MathF.Pow(2f, 10f * t - 10f) * MathF.Sin((10f * t - 10.75f) * 2f * PI / 3f);
                case Ease.OutElastic: return t <= 0f || t >= 1f ? t : MathF.Pow(2f, -10f * t) * MathF.Sin((10f * t - 0.75f) * 2f * PI / 3f) + 1f;
                case Ease.InOutElastic:
                    if (t <= 0f || t >= 1f) return t;
                    float s = MathF.Sin((20f * t - 11.125f) * 2f * PI / 4.5f);
                    return t < 0.5f ? -MathF.Pow(2f, 20f * t - 10f) * s / 2f : MathF.Pow(2f, -20f * t + 10f) * s / 2f + 1f;
                case Ease.InBounce: return 1f - OutBounce(1f - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1f - OutBounce(1f - 2f * t)) / 2f : (1f + OutBounce(2f * t - 1f)) / 2f;
                default: return t;
            }
        }

        private static float In(float t, int p) => MathF.Pow(t, p);
        private static float Out(float t, int p) => 1f - MathF.Pow(1f - t, p);
        private static float InOut(float t, int p) => t < 0.5f ? MathF.Pow(2f, p - 1) * MathF.Pow(t, p) : 1f - MathF.Pow(-2f * t + 2f, p) / 2f;

        private static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
