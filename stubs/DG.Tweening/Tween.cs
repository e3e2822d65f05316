// Stand-in for DOTween's Tween / Tweener (DG.Tweening) and TweenerCore, DOGetter, DOSetter (DG.Tweening.Core):
// a tween really runs over frames (delay, eased value, loops Restart/Yoyo/Incremental, callbacks, kill).
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        /// <summary>
        /// DOTween's Tween also exposes an onWaypointChange callback that takes an int; this stub
        /// has no such callback.
        /// </summary>
        public TweenCallback onPlay, onPause, onRewind, onUpdate, onStepComplete, onComplete, onKill;
        internal TweenCallback onStart;
        public object id;
        public object target;
        public float timeScale = 1f;

        internal float duration, delay, elapsedDelay, position;
        internal int loops = 1, loopIndex;
        internal LoopType loopType = DOTween.defaultLoopType;
        internal Ease easeType = DOTween.defaultEaseType;
        internal bool autoKill = DOTween.defaultAutoKill;
        internal bool active = true, isPlaying = true, isBackwards, isComplete, startupDone, playedOnce, isRelative;

        internal abstract bool Startup();
        internal abstract void ApplyValue(float eased);
        internal virtual void Increment() { }

        // ---------- the frame step ----------
        internal void DoUpdate(float dt)
        {
            if (!active) return;
            if (target is UnityEngine.Object uo && uo == null) { Kill(false); return; } // target destroyed
            if (!isPlaying) return;
            if (!isBackwards)
            {
                if (isComplete) { isPlaying = false; return; }
                if (elapsedDelay < delay)
                {
                    elapsedDelay += dt;
                    if (elapsedDelay < delay) return;
                    dt = elapsedDelay - delay;
                    elapsedDelay = delay;
                }
            }
            if (!EnsureStartup()) return;
            if (!playedOnce)
            {
                playedOnce = true;
                Call(onStart);
                if (!active || !isPlaying) return;
            }
            if (isBackwards) StepBackward(dt); else StepForward(dt);
        }

        internal bool EnsureStartup()
        {
            if (startupDone) return true;
            bool ok;
            try { ok = Startup(); }
            catch (Exception e) { Debug.LogWarning("DOTween: tween startup failed, killed (" + e.Message + ")"); ok = false; }
            if (!ok) { Kill(false); return false; }
            startupDone = true;
            return true;
        }

        void StepForward(float dt)
        {
            position += dt;
            while (position >= duration)
            {
                if ((loops >= 0 && loopIndex + 1 >= loops) || duration <= 0f)
                {
                    if (loops >= 0) loopIndex = Math.Max(loops - 1, 0);
                    position = duration;
                    if (!Apply()) return;
                    Call(onUpdate);
                    if (!active) return;
                    Call(onStepComplete);
                    if (!active) return;
                    Finish();
                    return;
                }
                position -= duration;
                loopIndex++;
                if (loopType == LoopType.Incremental) Increment();
                Call(onStepComplete);
                if (!active || !isPlaying || isBackwards) return;
            }
            if (!Apply()) return;
            Call(onUpdate);
        }

        void StepBackward(float dt)
        {
            position -= dt;
            while (position < 0f && loopIndex > 0)
            {
                loopIndex--;
                position += duration;
                Call(onStepComplete);
                if (!active || !isPlaying || !isBackwards) return;
            }
            if (position <= 0f && loopIndex == 0)
            {
                position = 0f;
                if (!Apply()) return;
                Call(onUpdate);
                isPlaying = false;
                Call(onRewind);
                return;
            }
            if (!Apply()) return;
            Call(onUpdate);
        }

        void Finish()
        {
            isComplete = true;
            isPlaying = false;
            Call(onComplete);
            if (autoKill && active) Kill(false);
        }

        /// <summary>Sets the target to the value of the current loop and position; a failing setter kills the tween.</summary>
        internal bool Apply()
        {
            float k = duration > 0f ? position / duration : 1f;
            if (loopType == LoopType.Yoyo && loopIndex % 2 == 1) k = 1f - k;
            try { ApplyValue(EaseManager.Evaluate(easeType, k)); return true; }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: the tween's target is missing or its setter failed, tween killed (" + e.Message + ")");
                Kill(false);
                return false;
            }
        }

        internal static void Call(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        // ---------- control (used by TweenExtensions and DOTween's by-target calls) ----------
        internal void Kill(bool complete)
        {
            if (!active) return;
            if (complete) { Complete(); if (!active) return; }
            active = false;
            isPlaying = false;
            TweenManager.Remove(this);
            Call(onKill);
        }

        internal void Complete()
        {
            if (!active || loops < 0 || isComplete) return;
            if (!EnsureStartup()) return;
            loopIndex = Math.Max(loops - 1, 0);
            position = duration;
            isBackwards = false;
            if (!Apply()) return;
            Call(onUpdate);
            if (active) Finish();
        }

        internal void Play()
        {
            if (!active || isPlaying) return;
            if (isComplete && !isBackwards) return;
            isPlaying = true;
            Call(onPlay);
        }

        internal void Pause()
        {
            if (!active || !isPlaying) return;
            isPlaying = false;
            Call(onPause);
        }

        internal void Restart(bool includeDelay)
        {
            if (!active) return;
            isComplete = false;
            isBackwards = false;
            loopIndex = 0;
            position = 0f;
            if (includeDelay) elapsedDelay = 0f;
            if (startupDone && !Apply()) return;
            isPlaying = true;
            Call(onPlay);
        }

        internal void Rewind(bool includeDelay)
        {
            if (!active) return;
            isPlaying = false;
            isComplete = false;
            isBackwards = false;
            loopIndex = 0;
            position = 0f;
            if (includeDelay) elapsedDelay = 0f;
            if (startupDone && !Apply()) return;
            Call(onRewind);
        }

        internal void PlayBackwards()
        {
            if (!active) return;
            isBackwards = true;
            if (!startupDone || (loopIndex == 0 && position <= 0f)) return; // already at the start
            isComplete = false;
            Play();
        }

        internal void PlayForward()
        {
            if (!active) return;
            isBackwards = false;
            Play();
        }
    }

    /// <summary>
    /// Empty in this stub, whereas DOTween's Tweener declares ChangeStartValue, ChangeEndValue and
    /// ChangeValues for retargeting a running tween.
    /// </summary>
    public abstract class Tweener : Tween { }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>How values of one kind are read, differenced and interpolated.</summary>
    internal interface ITweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct
    {
        T2 FromGetter(T1 value);
        T2 Change(TweenerCore<T1, T2, TPlugOptions> t, T2 start, T2 end);
        T2 Add(T2 a, T2 b);
        T1 Evaluate(TweenerCore<T1, T2, TPlugOptions> t, T2 start, T2 change, float eased);
    }

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        public T2 startValue, endValue, changeValue;
        public TPlugOptions plugOptions;
        public DOGetter<T1> getter;
        public DOSetter<T1> setter;
        internal readonly ITweenPlugin<T1, T2, TPlugOptions> plugin;
        internal bool startValueSet;

        internal TweenerCore(DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, ITweenPlugin<T1, T2, TPlugOptions> plugin)
        {
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = Math.Max(0f, duration);
            this.plugin = plugin;
        }

        internal override bool Startup()
        {
            if (getter == null || setter == null) return false;
            if (!startValueSet) startValue = plugin.FromGetter(getter());
            if (isRelative && !startValueSet)
            {
                changeValue = endValue;
                endValue = plugin.Add(startValue, changeValue);
            }
            else changeValue = plugin.Change(this, startValue, endValue);
            return true;
        }

        /// <summary>DOTween's From(): the given end value becomes the start and the current value the end.</summary>
        internal void SetFrom(bool relative)
        {
            var current = plugin.FromGetter(getter());
            startValue = relative ? plugin.Add(current, endValue) : endValue;
            endValue = current;
            startValueSet = true;
            isRelative = false;
            setter(plugin.Evaluate(this, startValue, plugin.Change(this, startValue, endValue), 0f));
        }

        internal override void ApplyValue(float eased) => setter(plugin.Evaluate(this, startValue, changeValue, eased));
        internal override void Increment() => startValue = plugin.Add(startValue, changeValue);
    }
}
