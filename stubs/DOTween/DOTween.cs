// Working replacement of DOTween (DG.Tweening) and DOTween Pro's DOTweenAnimation, written from the
// game's calls, not DOTween's source. This file: the tween model (Tween, Tweener, Sequence), the
// eases, the DOTween entry points and the hidden updater object that advances playing tweens.
// Project settings: tweens wait for Play/Restart, are not killed on completion unless
// SetAutoKill(true), and ease with OutQuad by default (sequences: Linear, as in DOTween).
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, InSine, OutSine, InOutQuad, OutQuad, InCubic, OutCubic, InOutCubic, OutQuart, InExpo, OutExpo, InCirc, OutCirc, OutBack, InBounce }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360 }

    public enum ScrambleMode { None, Numerals }

    /// <summary>Settings shared by several tweens through SetAs: ease and loops.</summary>
    public class TweenParams
    {
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;

        public TweenParams SetEase(Ease ease, float? overshootOrAmplitude = null, float? period = null)
        {
            this.ease = ease;
            return this;
        }

        public TweenParams SetLoops(int loops, LoopType? loopType = null)
        {
            this.loops = loops;
            this.loopType = loopType ?? LoopType.Restart;
            return this;
        }
    }

    /// <summary>A tween or a sequence. Its playhead <c>pos</c> runs from 0 over the delay and the loops.</summary>
    public abstract class Tween
    {
        private const float Eps = 1e-5f;

        internal object target;
        internal float delay, duration, pos, startAt; // startAt: where a sequence placed it
        internal int loops = 1, doneLoops, run;        // run changes whenever a control call resets it
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill, unscaled, playing, complete, killed, played; // played: OnPlay fired this run
        internal Sequence parent;
        internal TweenCallback onPlay, onComplete, onStepComplete, onKill;

        internal Tween() => DOTween.Add(this);

        /// <summary>The target is a Unity object that has been destroyed.</summary>
        internal bool TargetGone => target is UnityEngine.Object o && o == null;

        private int LoopCount => loops < 0 ? (duration > 0 ? int.MaxValue : 1) : Math.Max(1, loops);

        internal float Length => delay + duration * LoopCount;

        /// <summary>Sets the target's value (or the children) for this time inside loop number <c>loop</c>.</summary>
        internal abstract void Apply(int loop, float loopTime);

        /// <summary>First arrival after the delay: a tweener captures its start value. False if it got killed.</summary>
        internal virtual bool Startup() => true;

        /// <summary>Puts the target back to the start value, if this run had reached it.</summary>
        internal abstract void Restore(bool wasPlayed);

        internal virtual IEnumerable<Tween> Tree() { yield return this; }

        internal IEnumerable<float> Moments()
        {
            if (killed) yield break;
            yield return delay;
            for (int k = 1, n = Math.Min(LoopCount, 1000); k <= n; k++) yield return delay + duration * k;
        }

        /// <summary>Calls a callback (exceptions are logged, as DOTween's safe mode does); true if this tween
        /// was killed or reset meanwhile, so the caller must stop. <c>loud</c>: fired even while Complete jumps ahead.</summary>
        internal bool Fire(TweenCallback callback, int r, bool loud = false)
        {
            if (callback != null && (DOTween.silent == 0 || loud))
            {
                try
                {
                    callback();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("error: " + e);
                }
            }
            return killed || run != r;
        }

        /// <summary>Moves the playhead to <c>to</c>: forward it fires OnPlay, OnStepComplete and OnComplete on
        /// the way; backward (a yoyo or eased sequence going back) it only renders.</summary>
        internal void MoveTo(float to)
        {
            if (killed) return;
            to = Math.Min(to, Length);
            if (to < pos - Eps)
            {
                MoveBack(to);
                return;
            }
            to = Math.Max(to, pos);
            int r = run;
            if (!played)
            {
                pos = Math.Min(to, delay);
                if (to < delay) return;
                played = true;
                if (!Startup() || Fire(onPlay, r)) return;
            }
            while (doneLoops < LoopCount && to >= delay + duration * (doneLoops + 1) - Eps)
            {
                pos = delay + duration * ++doneLoops;
                RenderLoop(doneLoops - 1, duration);
                if (killed || run != r) return;
                bool last = doneLoops >= LoopCount;
                if (last)
                {
                    complete = true;
                    playing = false;
                }
                if (Fire(onStepComplete, r)) return;
                if (!last) continue;
                if (Fire(onComplete, r, parent != null)) return; // Complete's jump: a nested tween's own OnComplete
                if (parent == null && autoKill && DOTween.silent == 0) Kill(false);
                return;
            }
            pos = to;
            Render();
        }

        internal void MoveBack(float to)
        {
            if (to <= delay)
            {
                ResetTree();
                return;
            }
            pos = to;
            doneLoops = duration > 0 ? Math.Min(LoopCount, (int)((to - delay) / duration)) : LoopCount;
            complete = doneLoops >= LoopCount;
            Render();
        }

        private void Render()
        {
            if (pos < delay || !played) return;
            float t = pos - delay;
            int n = LoopCount;
            int i = duration > 0 && t / duration < n ? (int)(t / duration) : n;
            if (i >= n) RenderLoop(n - 1, duration);
            else RenderLoop(i, t - i * duration);
        }

        private void RenderLoop(int i, float loopTime)
        {
            if (loopType == LoopType.Yoyo && i % 2 == 1) loopTime = duration - loopTime;
            Apply(i, loopTime);
        }

        /// <summary>Back to the beginning of a new run: start values restored, flags cleared.</summary>
        internal void ResetTree()
        {
            bool was = played;
            run++;
            pos = 0;
            doneLoops = 0;
            played = complete = false;
            Restore(was);
        }

        // ---------------- controls (the public extension methods check for null and nesting) ----------------

        internal void Play()
        {
            if (killed || parent != null || playing || complete) return;
            playing = true;
            DOTween.EnsureUpdater();
            if (played) Fire(onPlay, run);
        }

        internal void Rewind(bool includeDelay)
        {
            if (killed || parent != null) return;
            ResetTree();
            playing = false;
            if (!includeDelay) pos = delay;
        }

        internal void Restart(bool includeDelay)
        {
            if (killed || parent != null) return;
            Rewind(includeDelay);
            playing = true;
            DOTween.EnsureUpdater();
        }

        internal void Complete()
        {
            if (killed || parent != null || loops < 0 || complete) return;
            foreach (Tween t in Tree()) t.run++;
            DOTween.silent++;
            try
            {
                MoveTo(Length);
            }
            finally
            {
                DOTween.silent--;
            }
            if (killed) return;
            complete = true;
            playing = false;
            int r = run;
            if (!Fire(onComplete, r) && autoKill) Kill(false);
        }

        internal void Kill(bool complete)
        {
            if (killed || parent != null) return;
            if (complete) Complete();
            if (killed) return;
            KillQuietly();
            Fire(onKill, run);
        }

        /// <summary>Killed without callbacks (its target was destroyed, or its sequence was killed).</summary>
        internal void KillQuietly()
        {
            foreach (Tween t in Tree()) t.killed = true;
            playing = false;
            DOTween.Remove(this);
        }
    }

    public abstract class Tweener : Tween
    {
        internal bool captured;

        /// <summary>Sets the start value explicitly (and the duration, if newDuration is positive).</summary>
        public abstract Tweener ChangeStartValue(object newStartValue, float newDuration = -1f);

        internal abstract void MakeFrom();
    }

    /// <summary>A tweener of one value of type T read and written through get/set.</summary>
    internal sealed class TweenerCore<T> : Tweener
    {
        private readonly Func<T> get;
        private readonly Action<T> set;
        private readonly Func<T, T, float, T> lerp;
        private T start, end;

        internal TweenerCore(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.get = get;
            this.set = set;
            this.end = end;
            this.duration = Math.Max(0f, duration);
            this.lerp = lerp;
        }

        internal override bool Startup()
        {
            if (TargetGone) KillQuietly();
            if (killed) return false;
            if (!captured) start = get();
            captured = true;
            return true;
        }

        internal override void Apply(int loop, float loopTime)
        {
            if (!Startup()) return;
            float p = duration > 0 ? Eases.Eval(ease, loopTime / duration) : 1f;
            set(lerp(start, end, p));
        }

        internal override void Restore(bool wasPlayed)
        {
            if (wasPlayed && captured && !TargetGone) set(start);
        }

        public override Tweener ChangeStartValue(object newStartValue, float newDuration = -1f)
        {
            start = Convert(newStartValue);
            captured = true;
            if (newDuration > 0) duration = newDuration;
            return this;
        }

        internal override void MakeFrom()
        {
            if (TargetGone) return;
            T now = get();
            start = end;
            end = now;
            captured = true;
            set(start);
        }

        private static T Convert(object v)
        {
            switch (v)
            {
                case T t: return t;
                case Vector3 v3 when typeof(T) == typeof(Vector2): return (T)(object)(Vector2)v3;
                case Vector2 v2 when typeof(T) == typeof(Vector3): return (T)(object)(Vector3)v2;
                default: return (T)System.Convert.ChangeType(v, typeof(T));
            }
        }
    }

    /// <summary>A timeline of nested tweens placed at given times; its ease applies to the whole timeline.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> children = new List<Tween>(); // ordered by startAt, then insertion
        private float childTime;                                    // the time the children were moved to
        private int curLoop;

        internal Sequence() => ease = Ease.Linear;

        internal Sequence Add(float at, Tween t)
        {
            if (t == null || t.killed || t.parent != null || t == this) return this;
            DOTween.Remove(t);
            t.parent = this;
            t.playing = false;
            t.startAt = at;
            if (t.loops < 0) t.loops = 1;
            int i = children.FindLastIndex(c => c.startAt <= at) + 1;
            children.Insert(i, t);
            duration = Math.Max(duration, at + t.Length);
            return this;
        }

        internal override IEnumerable<Tween> Tree()
        {
            yield return this;
            foreach (Tween c in children.ToArray())
            {
                foreach (Tween t in c.Tree()) yield return t;
            }
        }

        internal override void Apply(int loop, float loopTime)
        {
            if (loop != curLoop && loopType == LoopType.Restart) ResetChildren();
            curLoop = loop;
            MoveChildren(duration > 0 ? duration * Eases.Eval(ease, loopTime / duration) : 0f);
        }

        internal override void Restore(bool wasPlayed) => ResetChildren();

        /// <summary>The latest first, so that the earliest tween of a shared target wins.</summary>
        private void ResetChildren()
        {
            for (int i = children.Count - 1; i >= 0; i--) children[i].ResetTree();
            childTime = 0f;
            curLoop = 0;
        }

        /// <summary>Moves every child to sequence time <c>to</c>, stopping at each child's moments on the way so
        /// that callbacks come in time order even when a frame passes several.</summary>
        private void MoveChildren(float to)
        {
            if (to < childTime)
            {
                for (int i = children.Count - 1; i >= 0; i--) children[i].MoveBack(to - children[i].startAt);
                childTime = to;
                return;
            }
            int r = run;
            var stops = new List<float>();
            foreach (Tween c in children)
            {
                foreach (float m in c.Moments())
                {
                    if (c.startAt + m > childTime && c.startAt + m < to) stops.Add(c.startAt + m);
                }
            }
            stops.Sort();
            stops.Add(to);
            foreach (float x in stops)
            {
                childTime = x;
                foreach (Tween c in children.ToArray())
                {
                    if (c.startAt > x) break;
                    c.MoveTo(x - c.startAt);
                    if (killed || run != r) return;
                }
            }
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> active = new List<Tween>(); // top-level tweens not killed
        private static DOTweenComponent updater;
        internal static int silent;                                      // > 0 while Complete jumps ahead

        public static Sequence Sequence() => new Sequence();

        /// <summary>Kills the top-level tweens whose target is this object; returns how many.</summary>
        public static int Kill(object target, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in active.ToArray())
            {
                if (t.killed || !ReferenceEquals(t.target, target)) continue;
                t.Kill(complete);
                n++;
            }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            int n = 0;
            foreach (Tween t in active.ToArray())
            {
                if (t.killed) continue;
                t.Kill(complete);
                n++;
            }
            return n;
        }

        /// <summary>Plays the paused top-level tweens whose target is this object; returns how many.</summary>
        internal static int Play(object target)
        {
            int n = 0;
            foreach (Tween t in active.ToArray())
            {
                if (t.killed || t.playing || t.complete || !ReferenceEquals(t.target, target)) continue;
                t.Play();
                n++;
            }
            return n;
        }

        internal static void Add(Tween t)
        {
            active.Add(t);
            EnsureUpdater();
        }

        internal static void Remove(Tween t) => active.Remove(t);

        internal static void EnsureUpdater()
        {
            if (updater != null) return;
            var go = new GameObject("[DOTween]");
            UnityEngine.Object.DontDestroyOnLoad(go);
            updater = go.AddComponent<DOTweenComponent>();
        }

        /// <summary>One frame: every playing top-level tween moves by its delta time.</summary>
        internal static void Update()
        {
            foreach (Tween t in active.ToArray())
            {
                if (t.TargetGone) t.KillQuietly();
                if (t.killed || !t.playing) continue;
                t.MoveTo(t.pos + (t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime));
            }
        }
    }

    /// <summary>Robert Penner's easing equations: progress 0..1 to eased progress.</summary>
    internal static class Eases
    {
        internal static float Eval(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            double x = t;
            switch (ease)
            {
                case Ease.InSine: return (float)(1 - Math.Cos(x * Math.PI / 2));
                case Ease.OutSine: return (float)Math.Sin(x * Math.PI / 2);
                case Ease.InOutQuad: return (float)(x < 0.5 ? 2 * x * x : 1 - Math.Pow(-2 * x + 2, 2) / 2);
                case Ease.OutQuad: return (float)(1 - (1 - x) * (1 - x));
                case Ease.InCubic: return (float)(x * x * x);
                case Ease.OutCubic: return (float)(1 - Math.Pow(1 - x, 3));
                case Ease.InOutCubic: return (float)(x < 0.5 ? 4 * x * x * x : 1 - Math.Pow(-2 * x + 2, 3) / 2);
                case Ease.OutQuart: return (float)(1 - Math.Pow(1 - x, 4));
                case Ease.InExpo: return (float)Math.Pow(2, 10 * x - 10);
                case Ease.OutExpo: return (float)(1 - Math.Pow(2, -10 * x));
                case Ease.InCirc: return (float)(1 - Math.Sqrt(1 - x * x));
                case Ease.OutCirc: return (float)Math.Sqrt(1 - (x - 1) * (x - 1));
                case Ease.OutBack: return (float)(1 + 2.70158 * Math.Pow(x - 1, 3) + 1.70158 * Math.Pow(x - 1, 2));
                case Ease.InBounce: return 1f - OutBounce(1 - x);
                default: return t;
            }
        }

        private static float OutBounce(double x)
        {
            const double n = 7.5625, d = 2.75;
            if (x < 1 / d) return (float)(n * x * x);
            if (x < 2 / d) return (float)(n * (x -= 1.5 / d) * x + 0.75);
            if (x < 2.5 / d) return (float)(n * (x -= 2.25 / d) * x + 0.9375);
            return (float)(n * (x -= 2.625 / d) * x + 0.984375);
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>The hidden object ("[DOTween]", kept across scene loads) whose Update drives the tweens.</summary>
    public sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update() => DOTween.Update();
    }
}
