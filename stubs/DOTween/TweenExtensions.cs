// Stands in for DOTween's tween settings and control extensions (DG.Tweening): SetEase, OnComplete, Play, Kill...
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tweener
        {
            t._ease = ease;
            return t;
        }

        // loops -1 repeats for ever.
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tweener
        {
            t._loops = loops;
            t._loopType = loopType;
            return t;
        }

        // true: runs on unscaled time, so also while Time.timeScale is 0.
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t._unscaled = isIndependentUpdate;
            return t;
        }

        // The end value is an offset from the start value (no effect on a sequence).
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            t._relative = isRelative;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t._onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t._onComplete = action;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t._active && !t._complete)
            {
                t._playing = true;
            }
            return t;
        }

        public static bool IsPlaying(this Tween t)
        {
            return t != null && t._active && t._playing && !t._complete;
        }

        // complete: jumps to the end first, running the completion callback.
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t._active)
            {
                return;
            }
            if (complete)
            {
                t.Complete();
            }
            t._active = false;
        }
    }
}
