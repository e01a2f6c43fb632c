// Stand-in for DOTween (DG.Tweening): a small tween engine run by UnityEngine.Host.TweenStep in scaled time
// (Time.deltaTime). Its play / goto / loop / callback rules follow DOTween's own TweenManager and Sequence code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    /// <summary>
    /// Only four eases exist here, with DOTween's own numbers; any other value cast to Ease falls
    /// to OutQuad in Evaluate.
    /// </summary>
    public enum Ease { Linear = 1, OutQuad = 6, OutCubic = 9, OutBack = 27 }
    public enum LoopType { Restart, Yoyo, Incremental }
    /// <summary>
    /// WorldAxisAdd, 2 in DOTween, is missing here.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd = 3 }

    public static class DOTween
    {
        /// <summary>
        /// Only Sequence() exists here; DOTween's static settings and calls such as Kill, KillAll
        /// or Init are absent.
        /// </summary>
        public static Sequence Sequence() => new Sequence();
    }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal bool targeted;                  // made by a shortcut: killed silently once its target is destroyed
        internal float duration, position;       // one loop's length, position inside the current loop
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true, isPlaying = true, isBackwards, isComplete, startupDone, playedOnce, locked, active = true;
        internal Sequence parent;
        internal float seqStart, seqEnd;         // place inside the parent sequence
        /// <summary>
        /// Only these four callbacks exist here; DOTween's OnStart, OnUpdate, OnStepComplete and
        /// OnKill are missing, so nothing fires at start, per update, per loop or on kill.
        /// </summary>
        internal TweenCallback onComplete, onPlay, onPause, onRewind;

        internal Tween() => TweenManager.Add(this);

        internal bool IsDead => targeted && target == null;
        internal float FullDuration => loops == -1 ? float.PositiveInfinity : duration * loops;
        internal abstract bool Startup();
        // Sets the values for the current position; true when the tween must be killed.
        internal abstract bool Apply(float prevPosition, int prevCompletedLoops, int newCompletedSteps, bool useInversePosition, bool update);

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.OutCubic: t -= 1; return t * t * t + 1;
                case Ease.OutBack: t -= 1; return t * t * (2.70158f * t + 1.70158f) + 1;
                default: return -t * (t - 2);
            }
        }

        // DOTween's Tween.DoGoto: moves to a position and loop count, applies the values and fires the callbacks.
        // Returns true when the tween is to be killed.
        internal bool DoGoto(float toPosition, int toCompletedLoops, bool update)
        {
            if (!startupDone)
            {
                if (IsDead || !Startup()) return true;
                startupDone = true;
            }
            if (!playedOnce && update) { playedOnce = true; TweenManager.Call(onPlay); }
            float prevPosition = position;
            int prevCompletedLoops = completedLoops;
            completedLoops = toCompletedLoops;
            bool wasRewinded = position <= 0 && prevCompletedLoops <= 0;
            bool wasComplete = isComplete;
            if (loops != -1) isComplete = completedLoops == loops;
            int newCompletedSteps = 0;
            if (update)
            {
                if (isBackwards)
                {
                    newCompletedSteps = completedLoops < prevCompletedLoops ? prevCompletedLoops - completedLoops : toPosition <= 0 && !wasRewinded ? 1 : 0;
                    if (wasComplete) newCompletedSteps--;
                }
                else newCompletedSteps = completedLoops > prevCompletedLoops ? completedLoops - prevCompletedLoops : 0;
            }
            else if (this is Sequence)
            {
                newCompletedSteps = Math.Abs(toCompletedLoops - prevCompletedLoops);
                if (wasComplete) newCompletedSteps--;
            }
            position = toPosition;
            if (position > duration) position = duration;
            else if (position <= 0) position = completedLoops > 0 || isComplete ? duration : 0;
            bool wasPlaying = isPlaying;
            if (isPlaying) isPlaying = isBackwards ? !(completedLoops == 0 && position <= 0) : !isComplete;
            bool useInversePosition = (loops > 1 || loops == -1) && loopType == LoopType.Yoyo
                && (position < duration ? completedLoops % 2 != 0 : completedLoops % 2 == 0);
            if (Apply(prevPosition, prevCompletedLoops, newCompletedSteps, useInversePosition, update)) return true;
            if (position <= 0 && completedLoops <= 0 && !wasRewinded) TweenManager.Call(onRewind);
            if (isComplete && !wasComplete) TweenManager.Call(onComplete);
            if (!isPlaying && wasPlaying && (!isComplete || !autoKill)) TweenManager.Call(onPause);
            return autoKill && isComplete;
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> m_Startup;  // reads the start values, gives the setter for an eased 0..1 (+ loops)
        Action<float> m_Set;

        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> startup)
        {
            this.target = target;
            targeted = true;
            this.duration = duration;
            m_Startup = startup;
        }

        internal override bool Startup() { m_Set = m_Startup(); return true; }

        internal override bool Apply(float prevPosition, int prevCompletedLoops, int newCompletedSteps, bool useInversePosition, bool update)
        {
            if (IsDead) return true;
            float p = useInversePosition ? duration - position : position;
            float e = duration > 0 ? Evaluate(ease, p / duration) : completedLoops > 0 ? 1 : 0;
            if (loopType == LoopType.Incremental) e += isComplete ? completedLoops - 1 : completedLoops;
            m_Set(e);
            return false;
        }
    }

    public sealed class Sequence : Tween
    {
        internal List<Tween> m_Children = new List<Tween>();

        internal Sequence() => ease = Ease.Linear;

        internal override bool Startup()
        {
            if (m_Children.Count == 0 && onComplete == null && onPlay == null && onPause == null && onRewind == null) return false;
            m_Children = m_Children.OrderBy(c => c.seqStart).ToList();
            return true;
        }

        internal void DoInsert(float at, Tween t)
        {
            TweenManager.Remove(t);
            t.parent = this;
            t.locked = true;
            if (t.loops == -1) t.loops = 1;
            t.autoKill = false;
            t.seqStart = at;
            t.seqEnd = at + t.duration * t.loops;
            duration = Math.Max(duration, t.seqEnd);
            m_Children.Add(t);
        }

        // DOTween's Sequence.DoApplyTween
        internal override bool Apply(float prevPosition, int prevCompletedLoops, int newCompletedSteps, bool useInversePosition, bool update)
        {
            if (IsDead) return true;
            float prevPos = prevPosition, newPos = position;
            if (ease != Ease.Linear && duration > 0)
            {
                prevPos = duration * Evaluate(ease, prevPos / duration);
                newPos = duration * Evaluate(ease, newPos / duration);
            }
            float from, to = 0;
            bool prevPosIsInverse = loopType == LoopType.Yoyo && (prevPos < duration ? prevCompletedLoops % 2 != 0 : prevCompletedLoops % 2 == 0);
            if (isBackwards) prevPosIsInverse = !prevPosIsInverse;
            if (newCompletedSteps > 0)
            {
                int loops0 = completedLoops;
                float position0 = position;
                from = prevPos;
                if (update)
                {
                    for (int i = 0; i < newCompletedSteps; i++)
                    {
                        if (i > 0) from = to;
                        else if (prevPosIsInverse && !isBackwards) from = duration - from;
                        to = prevPosIsInverse ? 0 : duration;
                        if (Cycle(from, to, update)) return true;
                        if (loopType == LoopType.Yoyo) prevPosIsInverse = !prevPosIsInverse;
                    }
                    if (loops0 != completedLoops || Math.Abs(position0 - position) > float.Epsilon) return !active;
                }
                else
                {
                    if (loopType == LoopType.Yoyo && newCompletedSteps % 2 != 0) { prevPosIsInverse = !prevPosIsInverse; prevPos = duration - prevPos; }
                    newCompletedSteps = 0;
                }
            }
            if (newCompletedSteps == 1 && isComplete) return false;
            if (newCompletedSteps > 0 && !isComplete)
            {
                from = useInversePosition ? duration : 0;
                if (loopType == LoopType.Restart && to > 0) Cycle(duration, 0, false);
            }
            else from = useInversePosition ? duration - prevPos : prevPos;
            return Cycle(from, useInversePosition ? duration - newPos : newPos, update);
        }

        // DOTween's Sequence.ApplyInternalCycle: moves the children met between the two positions.
        bool Cycle(float fromPos, float toPos, bool update)
        {
            if (toPos < fromPos)
            {
                for (int i = m_Children.Count - 1; i >= 0; i--)
                {
                    if (!active) return true;
                    Tween t = m_Children[i];
                    if (t.seqEnd < toPos || t.seqStart > fromPos || !t.startupDone) continue;
                    t.isBackwards = true;
                    if (TweenManager.Goto(t, Math.Max(0, toPos - t.seqStart), update)) m_Children.Remove(t);
                }
            }
            else
            {
                foreach (Tween t in m_Children.ToArray())
                {
                    if (!active) return true;
                    if (t.seqStart > toPos || t.seqStart > 0 && t.seqEnd <= fromPos || t.seqStart <= 0 && t.seqEnd < fromPos) continue;
                    float gotoPos = Math.Max(0, toPos - t.seqStart);
                    if (toPos >= t.seqEnd && gotoPos < t.FullDuration) gotoPos = t.FullDuration;
                    t.isBackwards = false;
                    if (TweenManager.Goto(t, gotoPos, update)) m_Children.Remove(t);
                }
            }
            return false;
        }
    }

    // DOTween's TweenManager: the live tweens, the frame step and the play controls.
    internal static class TweenManager
    {
        static readonly List<Tween> s_Active = new List<Tween>();
        static bool s_Hooked;

        internal static void Add(Tween t)
        {
            if (!s_Hooked)
            {
                s_Hooked = true;
                Host.TweenStep += Step;
                Host.Resetting += () => { foreach (Tween a in s_Active.ToArray()) Kill(a); };
            }
            s_Active.Add(t);
        }

        internal static void Remove(Tween t) => s_Active.Remove(t);

        internal static void Kill(Tween t)
        {
            t.active = false;
            s_Active.Remove(t);
            if (t is Sequence s) foreach (Tween c in s.m_Children) Kill(c);
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogError("An error inside a tween callback: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
        }

        // The per-target calls (DOComplete, DOPause, ...): how many live tweens of that target the operation changed.
        internal static int ForTarget(object target, Func<Tween, bool> operation)
        {
            if (target is null) return 0;
            int n = 0;
            foreach (Tween t in s_Active.ToArray())
                if (t.active && ReferenceEquals(t.target, target) && operation(t)) n++;
            return n;
        }

        static void Step()
        {
            // DOTween.timeScale, per-tween timeScale and the unscaled or fixed update types of
            // SetUpdate are not supported; every tween moves by Time.deltaTime.
            float dt = Time.deltaTime;
            foreach (Tween t in s_Active.ToArray())
            {
                if (!t.active || !t.isPlaying) continue;
                t.locked = true;
                try
                {
                    float toPosition = t.position;
                    bool wasEndPosition = toPosition >= t.duration;
                    int toCompletedLoops = t.completedLoops;
                    if (t.duration <= 0)
                    {
                        toPosition = 0;
                        toCompletedLoops = t.loops == -1 ? t.completedLoops + 1 : t.loops;
                    }
                    else
                    {
                        if (t.isBackwards)
                        {
                            toPosition -= dt;
                            while (toPosition < 0 && toCompletedLoops > -1) { toPosition += t.duration; toCompletedLoops--; }
                            if (toCompletedLoops < 0 || wasEndPosition && toCompletedLoops < 1)
                            {
                                toPosition = 0;
                                toCompletedLoops = wasEndPosition ? 1 : 0;
                            }
                        }
                        else
                        {
                            toPosition += dt;
                            while (toPosition >= t.duration && (t.loops == -1 || toCompletedLoops < t.loops)) { toPosition -= t.duration; toCompletedLoops++; }
                        }
                        if (wasEndPosition) toCompletedLoops--;
                        if (t.loops != -1 && toCompletedLoops >= t.loops) toPosition = t.duration;
                    }
                    if (t.DoGoto(toPosition, toCompletedLoops, true)) Kill(t);
                }
                catch (Exception e) { Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); Kill(t); }
            }
        }

        static bool GotoTop(Tween t, float position, int completedLoops)
        {
            bool kill = t.DoGoto(position, completedLoops, false);
            if (kill) Kill(t);
            return kill;
        }

        // A child of a sequence, moved to a time inside its whole length (loops included).
        internal static bool Goto(Tween t, float to, bool update)
        {
            bool wasPlaying = t.isPlaying;
            t.isPlaying = false;
            int toCompletedLoops;
            float toPosition;
            if (t.duration <= 0 || t.loops != -1 && to >= t.FullDuration - 1e-5f)
            {
                toCompletedLoops = t.loops == -1 ? 1 : t.loops;
                toPosition = t.duration;
            }
            else
            {
                toCompletedLoops = (int)Math.Floor(to / t.duration);
                toPosition = to % t.duration;
            }
            bool kill = t.DoGoto(toPosition, toCompletedLoops, update);
            if (wasPlaying && !kill) Call(t.onPause);
            return kill;
        }

        internal static bool Pause(Tween t)
        {
            if (!t.isPlaying) return false;
            t.isPlaying = false;
            Call(t.onPause);
            return true;
        }

        internal static bool Play(Tween t)
        {
            if (t.isPlaying || (t.isBackwards ? t.completedLoops <= 0 && t.position <= 0 : t.isComplete)) return false;
            t.isPlaying = true;
            if (t.playedOnce) Call(t.onPlay);
            return true;
        }

        internal static bool PlayForward(Tween t)
        {
            if (t.isComplete) { t.isBackwards = false; t.isPlaying = false; return false; }
            if (!t.isBackwards) return Play(t);
            t.isBackwards = false;
            Play(t);
            return true;
        }

        internal static bool PlayBackwards(Tween t)
        {
            if (t.completedLoops == 0 && t.position <= 0) { t.isBackwards = true; t.isPlaying = false; return false; }
            if (t.isBackwards) return Play(t);
            t.isBackwards = true;
            Play(t);
            return true;
        }

        internal static bool Rewind(Tween t)
        {
            bool wasPlaying = t.isPlaying;
            t.isPlaying = false;
            if (!(t.position > 0 || t.completedLoops > 0 || !t.startupDone)) return false;
            if (!GotoTop(t, 0, 0) && wasPlaying) Call(t.onPause);
            return true;
        }

        internal static bool Restart(Tween t)
        {
            bool wasPaused = !t.isPlaying;
            t.isBackwards = false;
            Rewind(t);
            t.isPlaying = true;
            if (wasPaused && t.playedOnce) Call(t.onPlay);
            return true;
        }

        internal static bool Complete(Tween t)
        {
            if (t.loops == -1 || t.isComplete) return false;
            bool kill = GotoTop(t, t.duration, t.loops);
            t.isPlaying = false;
            if (!kill && t.autoKill) Kill(t);
            return true;
        }
    }
}
