// Stand-in for DOTween's extension classes (DG.Tweening): the settings and controls of a tween, the per-target
// calls, and the Transform and UI shortcuts the game calls. Shortcuts return Tweener where DOTween returns
// TweenerCore<...>; start values are read when the tween starts, as DOTween does.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || !t.active || t.locked) return t;
            t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null && t.active) t.ease = ease;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (t != null && t.active && !t.locked) t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onComplete = action;
            return t;
        }

        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onPlay = action;
            return t;
        }

        public static T OnPause<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onPause = action;
            return t;
        }

        public static T OnRewind<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onRewind = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t) => s.Insert(s == null ? 0 : s.duration, t);

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s != null && s.active && !s.locked && t != null && t.active && t.parent == null && t != s) s.DoInsert(atPosition, t);
            return s;
        }
    }

    /// <summary>
    /// Only these five controls exist here; DOTween's Kill, Play, Goto, TogglePause and the rest
    /// are absent.
    /// </summary>
    public static class TweenExtensions
    {
        // DOTween refuses killed tweens and the children of a sequence.
        static bool Valid(Tween t) => t != null && t.active && t.parent == null;

        public static T Pause<T>(this T t) where T : Tween
        {
            if (Valid(t)) TweenManager.Pause(t);
            return t;
        }

        // No tween here has a delay (SetDelay is not used), so includeDelay and changeDelayTo change nothing.
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1) { if (Valid(t)) TweenManager.Restart(t); }
        public static void Rewind(this Tween t, bool includeDelay = true) { if (Valid(t)) TweenManager.Rewind(t); }
        public static void Complete(this Tween t) { if (Valid(t)) TweenManager.Complete(t); }
        public static void PlayForward(this Tween t) { if (Valid(t)) TweenManager.PlayForward(t); }
        public static void PlayBackwards(this Tween t) { if (Valid(t)) TweenManager.PlayBackwards(t); }
    }

    public static class ShortcutExtensions
    {
        // Per-target calls: act on every live tween whose target is this object, return how many changed.
        public static int DOComplete(this Component target, bool withCallbacks = false) => TweenManager.ForTarget(target, TweenManager.Complete);
        public static int DOPause(this Component target) => TweenManager.ForTarget(target, TweenManager.Pause);
        public static int DOPlay(this Component target) => TweenManager.ForTarget(target, TweenManager.Play);
        public static int DOPlayForward(this Component target) => TweenManager.ForTarget(target, TweenManager.PlayForward);
        public static int DORestart(this Component target, bool includeDelay = true) => TweenManager.ForTarget(target, TweenManager.Restart);

        internal static Tweener To(UnityEngine.Object target, float duration, Func<Action<float>> startup) => new Tweener(target, duration, startup);

        /// <summary>
        /// snapping is ignored by every shortcut here, unlike DOTween, which rounds the tweened
        /// values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => To(target, duration, () => { Vector3 a = target.position; return t => target.position = a + (endValue - a) * t; });

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => To(target, duration, () => { Vector3 a = target.localPosition; return t => target.localPosition = a + (endValue - a) * t; });

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => To(target, duration, () =>
            {
                float a = target.localPosition.y;
                return t => { Vector3 p = target.localPosition; p.y = a + (endValue - a) * t; target.localPosition = p; };
            });

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => To(target, duration, () => { Vector3 a = target.localScale; return t => target.localScale = a + (endValue - a) * t; });

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(target, false, endValue, duration, mode);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(target, true, endValue, duration, mode);

        // Euler angles as DOTween's QuaternionPlugin: the start read as Unity gives it (0..360); Fast takes the
        // shortest way, FastBeyond360 goes the full difference, LocalAxisAdd adds the value.
        static Tweener Rotate(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
            => To(target, duration, () =>
            {
                Vector3 r = local ? target.localEulerAngles : target.eulerAngles;
                Vector3 a = new Vector3(Angle(r.x), Angle(r.y), Angle(r.z));
                // LocalAxisAdd here adds endValue to the Euler angles; DOTween instead turns the
                // transform about its own local axes, which differs when more than one axis turns.
                Vector3 change = mode == RotateMode.LocalAxisAdd ? endValue
                    : mode == RotateMode.FastBeyond360 ? endValue - a
                    : new Vector3(Shortest(endValue.x, a.x), Shortest(endValue.y, a.y), Shortest(endValue.z, a.z));
                return t => { if (local) target.localEulerAngles = a + change * t; else target.eulerAngles = a + change * t; };
            });

        static float Angle(float f) => (f % 360 + 360) % 360;

        static float Shortest(float end, float start)
        {
            if (end > 360) end %= 360;
            float change = end - start, abs = Math.Abs(change);
            return abs > 180 ? (change > 0 ? -(360 - abs) : 360 - abs) : change;
        }

        // Swings around the start rotation and comes back to it.
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
            => To(target, duration, () =>
            {
                Vector3 a = target.localEulerAngles;
                // elasticity is ignored here, and the swing count comes from vibrato times
                // duration; in DOTween elasticity sets how far each swing goes back past the
                // start.
                float swings = Math.Max(2, (int)(vibrato * duration));
                return t => target.localEulerAngles = a + punch * ((float)Math.Sin(t * swings * Math.PI) * (1 - t));
            });

        // Shakes around the start position (a fixed pattern, not random) and ends at it.
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
            => To(target, duration, () =>
            {
                Vector3 a = target.localPosition;
                return t =>
                {
                    // randomness and snapping are ignored here, whereas DOTween picks random shake
                    // directions spread by randomness.
                    float w = t * vibrato * duration * 2 * (float)Math.PI, f = t >= 1 ? 0 : fadeOut ? 1 - t : 1;
                    target.localPosition = a + new Vector3(strength.x * (float)Math.Sin(w * 1.3f), strength.y * (float)Math.Cos(w), strength.z * (float)Math.Sin(w * 0.7f)) * f;
                };
            });

        // A sequence (target: the transform, OutQuad as DOTween sets) that moves to endValue in numJumps arcs.
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            if (numJumps < 1) numJumps = 1;
            Tweener move = To(target, duration, () =>
            {
                Vector3 a = target.localPosition;
                return t =>
                {
                    float p = t * numJumps % 1;
                    target.localPosition = a + (endValue - a) * t + new Vector3(0, jumpPower * 4 * p * (1 - p), 0);
                };
            }).SetEase(Ease.Linear);
            Sequence s = DOTween.Sequence().Append(move).SetEase(Ease.OutQuad);
            s.target = target;
            s.targeted = true;
            return s;
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Image target, float endValue, float duration) => Alpha(target, endValue, duration);
        public static Tweener DOFade(this Text target, float endValue, float duration) => Alpha(target, endValue, duration);

        static Tweener Alpha(Graphic target, float endValue, float duration)
            => ShortcutExtensions.To(target, duration, () =>
            {
                float a = target.color.a;
                return t => { Color c = target.color; c.a = a + (endValue - a) * t; target.color = c; };
            });

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => ShortcutExtensions.To(target, duration, () => { float a = target.alpha; return t => target.alpha = a + (endValue - a) * t; });

        public static Tweener DOColor(this Image target, Color endValue, float duration)
            => ShortcutExtensions.To(target, duration, () =>
            {
                Color a = target.color;
                return t => target.color = new Color(a.r + (endValue.r - a.r) * t, a.g + (endValue.g - a.g) * t, a.b + (endValue.b - a.b) * t, a.a + (endValue.a - a.a) * t);
            });

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            endValue = Math.Clamp(endValue, 0, 1);
            return ShortcutExtensions.To(target, duration, () => { float a = target.fillAmount; return t => target.fillAmount = a + (endValue - a) * t; });
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
            => ShortcutExtensions.To(target, duration, () => { Vector2 a = target.anchoredPosition; return t => target.anchoredPosition = a + (endValue - a) * t; });

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
            => ShortcutExtensions.To(target, duration, () =>
            {
                float a = target.anchoredPosition.y;
                return t => { Vector2 p = target.anchoredPosition; p.y = a + (endValue - a) * t; target.anchoredPosition = p; };
            });
    }
}
