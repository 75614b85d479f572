// Working replacement of DOTween (DG.Tweening) and DOTween Pro's DOTweenAnimation, written from the
// game's calls, not DOTween's source. This file: the chained settings, the controls (extension
// methods, so that a call on a null tween returns quietly) and the shortcuts (target.DOxxx) the game
// uses. A shortcut's target is the object it is called on.
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t == null) return t;
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween
        {
            if (t != null) t.autoKill = autoKillOnCompletion;
            return t;
        }

        /// <summary>True: runs on Time.unscaledDeltaTime, so it goes on while Time.timeScale is 0.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            if (t != null) t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null) t.delay = Math.Max(0f, delay);
            return t;
        }

        /// <summary>Copies the ease and loops of the params.</summary>
        public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween
        {
            // Only the ease and loops are taken from the params here. DOTween's SetAs also applies
            // the params' other settings, such as delay, update type and callbacks.
            if (t == null || tweenParams == null) return t;
            t.ease = tweenParams.ease;
            t.loops = tweenParams.loops;
            t.loopType = tweenParams.loopType;
            return t;
        }

        /// <summary>The given end value becomes the start, the target's current value the end; the target
        /// is sent to the start at once.</summary>
        public static T From<T>(this T t) where T : Tweener
        {
            t?.MakeFrom();
            return t;
        }

        public static T OnPlay<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onPlay = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStepComplete = action;
            return t;
        }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onKill = action;
            return t;
        }

        /// <summary>Places the tween at the given time of the sequence; it then belongs to the sequence.</summary>
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) => s?.Add(atPosition, t);

        /// <summary>Places the tween at the current end of the sequence.</summary>
        public static Sequence Append(this Sequence s, Tween t) => s?.Add(s.duration, t);
    }

    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            t?.Play();
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.parent == null) t.playing = false;
            return t;
        }

        public static void Restart(this Tween t, bool includeDelay = true) => t?.Restart(includeDelay);

        /// <summary>Back to the start values, paused.</summary>
        public static void Rewind(this Tween t, bool includeDelay = true) => t?.Rewind(includeDelay);

        /// <summary>Jumps to the end values; only the tween's own OnComplete is called.</summary>
        public static void Complete(this Tween t) => t?.Complete();

        public static void Kill(this Tween t, bool complete = false) => t?.Kill(complete);

        /// <summary>For a coroutine: waits until the tween completes or is killed.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new WaitForTween(t);

        private sealed class WaitForTween : CustomYieldInstruction
        {
            private readonly Tween tween;

            public WaitForTween(Tween tween) => this.tween = tween;

            public override bool keepWaiting => tween != null && !tween.killed && !tween.complete;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The seed is fixed, so every run repeats the same shakes and scrambles. DOTween instead
        /// draws from Unity's random generator.
        /// </summary>
        private static readonly System.Random random = new System.Random(1);

        private static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp) =>
            new TweenerCore<T>(target, get, set, end, duration, lerp);

        private static Tweener Make(object target, Func<float> get, Action<float> set, float end, float duration) =>
            Make(target, get, set, end, duration, (a, b, p) => a + (b - a) * p);

        private static Tweener Make(object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration) =>
            Make(target, get, set, end, duration, (a, b, p) => a + (b - a) * p);

        private static Tweener Make(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            Make(target, get, set, end, duration, (a, b, p) => a + (b - a) * p);

        private static Color WithAlpha(Color c, float a) => new Color(c.r, c.g, c.b, a);

        // ---------------- UI graphics, canvas groups, sprites ----------------

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Make(target, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            Make(target, () => target.alpha, a => target.alpha = a, endValue, duration);

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration) =>
            Make(target, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            Make(target, () => target.color, c => target.color = c, endValue, duration, LerpColor);

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            Make(target, () => target.color, c => target.color = c, endValue, duration, LerpColor);

        private static Color LerpColor(Color a, Color b, float p) =>
            new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            Make(target, () => target.fillAmount, f => target.fillAmount = f, endValue, duration);

        /// <summary>Reveals the new text from the left over the duration; the characters not yet revealed come
        /// from the old text or, with a ScrambleMode, are random characters of that mode's set.</summary>
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true,
            ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            // Only Numerals scrambles in this stub. Every other mode and scrambleChars fall back
            // to showing the old text, and richTextEnabled is ignored. DOTween scrambles with
            // letters for All, Uppercase and Lowercase, and with scrambleChars for Custom.
            string chars = scrambleMode == ScrambleMode.Numerals ? "0123456789" : null;
            return Make(target, () => target.text ?? string.Empty, s => target.text = s, endValue ?? string.Empty, duration,
                (from, to, p) => Reveal(from, to, p, chars));
        }

        private static string Reveal(string from, string to, float p, string chars)
        {
            int n = Math.Clamp((int)Math.Round(to.Length * p), 0, to.Length);
            if (n >= to.Length) return to;
            var sb = new StringBuilder(to, 0, n, to.Length);
            if (chars != null)
            {
                for (int i = n; i < to.Length; i++) sb.Append(chars[random.Next(chars.Length)]);
            }
            else
            {
                int keep = from.Length > to.Length ? (int)((from.Length - n) * (1f - p)) : from.Length - n;
                if (keep > 0) sb.Append(from, n, keep);
            }
            return sb.ToString();
        }

        // ---------------- RectTransform ----------------

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            Make(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            Make(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            Make(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration);

        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration) =>
            Make(target, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v, endValue, duration);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration) =>
            Make(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration);

        /// <summary>Swings towards punch and back, vibrato times a second, dying out; ends where it began.</summary>
        public static Tweener DOPunchAnchorPos(this RectTransform target, Vector2 punch, float duration, int vibrato = 10,
            float elasticity = 1f, bool snapping = false)
        {
            int halfSwings = Math.Max(1, (int)Math.Round(vibrato * duration));
            return Make(target, () => target.anchoredPosition, v => target.anchoredPosition = v, punch, duration, (origin, p1, p) =>
            {
                float s = (float)Math.Sin(Math.Clamp(p, 0f, 1f) * halfSwings * Math.PI) * (1f - Math.Clamp(p, 0f, 1f));
                return Snap(origin + p1 * (s < 0 ? s * elasticity : s), snapping);
            });
        }

        /// <summary>Jumps around randomly (vibrato times a second, each jump turned about 180 ± randomness
        /// degrees from the last), fading out if asked; ends where it began.</summary>
        public static Tweener DOShakeAnchorPos(this RectTransform target, float duration, float strength = 100f, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
            Shake(target, duration, new Vector2(strength, strength), vibrato, randomness, snapping, fadeOut);

        internal static Tweener Shake(RectTransform target, float duration, Vector2 strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            int n = Math.Max(2, (int)Math.Round(vibrato * duration));
            var points = new Vector2[n + 1]; // offsets; the first and the last are zero
            double angle = random.NextDouble() * 360.0;
            for (int i = 1; i < n; i++)
            {
                float k = fadeOut ? 1f - (float)(i - 1) / n : 1f;
                angle += 180.0 + (random.NextDouble() * 2.0 - 1.0) * randomness;
                double rad = angle * Math.PI / 180.0;
                points[i] = new Vector2(strength.x * k * (float)Math.Cos(rad), strength.y * k * (float)Math.Sin(rad));
            }
            return Make(target, () => target.anchoredPosition, v => target.anchoredPosition = v, Vector2.zero, duration, (origin, unused, p) =>
            {
                float f = Math.Clamp(p, 0f, 1f) * n;
                int i = Math.Min((int)f, n - 1);
                return Snap(origin + points[i] + (points[i + 1] - points[i]) * (f - i), snapping);
            });
        }

        private static Vector2 Snap(Vector2 v, bool snapping) => snapping ? new Vector2((float)Math.Round(v.x), (float)Math.Round(v.y)) : v;

        // ---------------- Transform ----------------

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Make(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(Vector3.one * endValue, duration);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration) =>
            Make(target, () => target.localScale.x, x => target.localScale = new Vector3(x, target.localScale.y, target.localScale.z), endValue, duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            Make(target, () => target.localScale.y, y => target.localScale = new Vector3(target.localScale.x, y, target.localScale.z), endValue, duration);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) =>
            Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) =>
            Make(target, () => target.localPosition.y, y => target.localPosition = new Vector3(target.localPosition.x, y, target.localPosition.z), endValue, duration);

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration) =>
            Make(target, () => target.localPosition.z, z => target.localPosition = new Vector3(target.localPosition.x, target.localPosition.y, z), endValue, duration);

        /// <summary>Tweens localEulerAngles: Fast takes the short way round on each axis, FastBeyond360 the
        /// literal difference.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Make(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration,
                mode == RotateMode.Fast
                    ? (a, b, p) => Wrap(a + new Vector3(ShortAngle(a.x, b.x), ShortAngle(a.y, b.y), ShortAngle(a.z, b.z)) * p)
                    : (a, b, p) => a + (b - a) * p);

        private static float ShortAngle(float from, float to) => ((to - from) % 360f + 540f) % 360f - 180f;

        /// <summary>Into 0..360, as Unity reports a rotation's euler angles.</summary>
        private static Vector3 Wrap(Vector3 v) => new Vector3((v.x % 360f + 360f) % 360f, (v.y % 360f + 360f) % 360f, (v.z % 360f + 360f) % 360f);

        // ---------------- by target ----------------

        /// <summary>Kills the tweens whose target is this object.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        /// <summary>Plays the paused tweens whose target is this object.</summary>
        public static int DOPlay(this Component target) => DOTween.Play(target);
    }
}
