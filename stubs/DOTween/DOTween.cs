// Stand-in for DOTween (DG.Tweening): the global tween list, tweens, tweeners, sequences and their settings,
// written from the calls in src/. Tweens advance once a frame (DOTween.Tick, called by the Host) by the
// scaled frame time times DOTween.timeScale.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }
    public enum Ease { Unset, Linear, OutQuad, InExpo }
    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast }
    public delegate void TweenCallback();

    public static class DOTween
    {
        public static float timeScale = 1f;
        static readonly List<Tween> live = new List<Tween>();

        public static void Init(bool recycleAllByDefault = false, bool useSafeMode = true,
            LogBehaviour logBehaviour = LogBehaviour.ErrorsOnly) { }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) =>
            ShortcutExtensions.Float(null, getter, setter, endValue, duration);

        public static Sequence Sequence() => new Sequence();

        // Kills every live top-level tween whose id equals id; with complete it is first run to its end.
        public static int Kill(object id, bool complete = false)
        {
            if (id == null) return 0;
            int n = 0;
            foreach (var t in live.ToArray())
            {
                if (t.killed || !id.Equals(t.id)) continue;
                n++;
                if (complete && t.loops >= 0) Run(t, float.PositiveInfinity);
                t.Kill();
            }
            return n;
        }

        internal static void Add(Tween t) => live.Add(t);
        internal static void Remove(Tween t) => live.Remove(t);

        internal static void Tick(float deltaTime)
        {
            float dt = deltaTime * timeScale;
            foreach (var t in live.ToArray())
            {
                if (t.killed) continue;
                if (t.TargetGone) { t.Kill(); continue; }
                if (!t.paused) Run(t, dt);
            }
        }

        // Like DOTween's safe mode: an exception in a tween or its callbacks is logged (and kept in Host.Errors,
        // through the Host's own logging of failed messages) and kills that tween.
        static void Run(Tween t, float dt)
        {
            try { t.Advance(dt); }
            catch (Exception e)
            {
                UnityEngine.Host.Fail(e);
                t.Kill();
            }
        }

        internal static void Clear()
        {
            foreach (var t in live.ToArray()) t.killed = true;
            live.Clear();
            timeScale = 1f;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InExpo: return t <= 0f ? 0f : MathF.Pow(2f, 10f * (t - 1f));
                default: return t * (2f - t); // OutQuad, also for Unset
            }
        }
    }

    public abstract class Tween
    {
        internal object id;
        internal float delay, delayLeft;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool relative, paused, killed, started;
        internal TweenCallback onPlay, onComplete;
        internal UnityEngine.Object target;
        int loop;
        float elapsed;

        internal bool TargetGone => !ReferenceEquals(target, null) && target == null;
        internal abstract float Duration { get; }
        // Length of all loops (an infinite tween counts one loop, as a child of a sequence).
        internal float Span => Duration * (loops < 0 ? 1 : loops);
        internal virtual void Startup() { }
        internal abstract void Goto(float local);
        internal abstract void Rewind();

        internal void Kill() { killed = true; DOTween.Remove(this); }

        internal void RenderLoop(int li, float local) =>
            Goto(loopType == LoopType.Yoyo && li % 2 == 1 ? Duration - local : local);

        // Renders this tween at pos within its whole span (used when a sequence drives it).
        internal void RenderAt(float pos)
        {
            float d = Duration;
            int n = loops < 0 ? 1 : loops;
            int li = d > 0f ? (int)MathF.Floor(pos / d) : n - 1;
            li = Math.Clamp(li, 0, n - 1);
            RenderLoop(li, d > 0f ? Math.Clamp(pos - li * d, 0f, d) : 0f);
        }

        internal void FirstStart()
        {
            started = true;
            Startup();
            onPlay?.Invoke();
        }

        // Top-level update: delay, start (start values and OnPlay), loops, completion.
        internal void Advance(float dt)
        {
            if (delayLeft > 0f)
            {
                delayLeft -= dt;
                if (delayLeft > 0f) return;
                dt = -delayLeft;
                delayLeft = 0f;
            }
            if (!started) { FirstStart(); if (killed) return; }
            float d = Duration;
            elapsed += dt;
            while (true)
            {
                // the tolerance absorbs float rounding of summed frame times (100 x 0.01f < 1f)
                if (d > 0f && elapsed < d - 1e-5f) { RenderLoop(loop, elapsed); return; }
                RenderLoop(loop, d);
                if (killed) return;
                loop++;
                if ((loops >= 0 && loop >= loops) || d <= 0f)
                {
                    Kill();
                    onComplete?.Invoke();
                    return;
                }
                elapsed = Math.Max(0f, elapsed - d);
                if (loopType != LoopType.Yoyo) Rewind();
            }
        }
    }

    public sealed class Tweener : Tween
    {
        readonly float duration;
        readonly Func<Tweener, Action<float>> init;
        Action<float> apply;

        // init runs on the first update: it reads the start value and returns the setter for an eased progress p.
        internal Tweener(UnityEngine.Object target, float duration, Func<Tweener, Action<float>> init)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
            this.init = init;
            ease = Ease.OutQuad;
            DOTween.Add(this);
        }

        internal override float Duration => duration;
        internal override void Startup() => apply = init(this);

        internal override void Goto(float local)
        {
            if (apply == null || TargetGone) return;
            float p = duration > 0f ? DOTween.Evaluate(ease, local / duration) : 1f;
            apply(p);
        }

        internal override void Rewind() { if (started) Goto(0f); }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        float length, last = -1f;

        internal Sequence()
        {
            ease = Ease.Linear;
            DOTween.Add(this);
        }

        public Sequence Append(Tween t)
        {
            DOTween.Remove(t);
            items.Add((length, t, null));
            length += t.delay + t.Span;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add((length, null, callback));
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            for (int i = 0; i < items.Count; i++) items[i] = (items[i].at + interval, items[i].tween, items[i].callback);
            length += interval;
            return this;
        }

        internal override float Duration => length;

        // Moves the timeline from the last rendered time to local; callbacks fire when it passes their time.
        internal override void Goto(float local)
        {
            float t = length > 0f ? DOTween.Evaluate(ease, local / length) * length : 0f;
            if (t >= last)
            {
                for (int i = 0; i < items.Count && !killed; i++)
                {
                    var (at, c, cb) = items[i];
                    if (cb != null) { if (at > last && at <= t) cb(); continue; }
                    float s = at + c.delay, e = s + c.Span;
                    if (t < s || e < last) continue;
                    if (!c.started) c.FirstStart();
                    c.RenderAt(Math.Min(t - s, c.Span));
                    if (e > last && e <= t) c.onComplete?.Invoke();
                }
            }
            else
            {
                for (int i = items.Count - 1; i >= 0 && !killed; i--)
                {
                    var (at, c, cb) = items[i];
                    if (cb != null) { if (at >= t && at < last) cb(); continue; }
                    float s = at + c.delay, e = s + c.Span;
                    if (e < t || s > last || !c.started) continue;
                    c.RenderAt(Math.Clamp(t - s, 0f, c.Span));
                }
            }
            last = t;
        }

        // Restart: children go back to their start values, silently.
        internal override void Rewind()
        {
            for (int i = items.Count - 1; i >= 0; i--) items[i].tween?.Rewind();
            last = -1f;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = t.delayLeft = delay; return t; }
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { t.onPlay = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        // Like DOTween, pausing or playing a tween that was never made only does nothing.
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.paused = true; return t; }
        public static T Play<T>(this T t) where T : Tween { if (t != null) t.paused = false; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
    }
}
