// Stand-in for DOTween's TweenSettingsExtensions (SetEase, SetLoops, SetDelay, SetAutoKill, SetTarget, SetId,
// SetRelative, On* callbacks) and TweenExtensions (Kill, Pause, Play, Restart, Complete, Rewind, PlayBackwards, PlayForward).
namespace DG.Tweening
{
    /// <summary>
    /// Unlike DOTween, whose setters return a killed (inactive) tween unchanged, none of these
    /// setters checks whether the tween is still active, so calls on a tween that was already
    /// killed still write its fields.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { if (t != null) t.easeType = ease; return t; }
        public static T SetLoops<T>(this T t, int loops) where T : Tween => SetLoops(t, loops, t != null ? t.loopType : LoopType.Restart);
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || t.startupDone && t.playedOnce) return t; // DOTween ignores loops once the tween started
            t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { if (t != null && !t.playedOnce) t.delay = delay; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { if (t != null) t.autoKill = autoKillOnCompletion; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { if (t != null) t.target = target; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { if (t != null) t.id = id; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { if (t != null && !t.startupDone) t.isRelative = isRelative; return t; }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStart = action; return t; }
        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onPlay = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onUpdate = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onComplete = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onKill = action; return t; }
        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween { if (t != null) t.onRewind = action; return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t?.Kill(complete);
        public static void Complete(this Tween t) => t?.Complete();
        public static T Pause<T>(this T t) where T : Tween { t?.Pause(); return t; }
        public static T Play<T>(this T t) where T : Tween { t?.Play(); return t; }
        public static void Restart(this Tween t, bool includeDelay = true) => t?.Restart(includeDelay);
        public static void Rewind(this Tween t, bool includeDelay = true) => t?.Rewind(includeDelay);
        public static void PlayBackwards(this Tween t) => t?.PlayBackwards();
        public static void PlayForward(this Tween t) => t?.PlayForward();
        public static bool IsActive(this Tween t) => t != null && t.active;
        public static bool IsPlaying(this Tween t) => t != null && t.active && t.isPlaying;
    }
}
