// Stand-in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions and the UI module): tweens on
// Transform (move, rotate, scale, punch, shake, path), RectTransform, UI Graphic and Material colour and fade,
// CanvasGroup fade, Image fill and Camera field of view. Each tween's target is the component it animates.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum PathType { Linear, CatmullRom }

    public static class ShortcutExtensions
    {
        private static readonly System.Random random = new System.Random();

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
            => DOTween.To(() => target.position, v => target.position = v, endValue, duration, Lerp, Add).SetTarget(target);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
            => DOTween.To(() => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp, Add).SetTarget(target);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration, Lerp, Add).SetTarget(target);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(() => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, mode).SetTarget(target);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(() => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, mode).SetTarget(target);

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
            => DOTween.Around(() => target.localPosition, (s, e) => s + punch * Punch(e, vibrato, elasticity), v => target.localPosition = v, duration).SetTarget(target);

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
            => DOTween.Around(() => target.localEulerAngles, (s, e) => s + punch * Punch(e, vibrato, elasticity), v => target.localEulerAngles = v, duration).SetTarget(target);

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
            => DOTween.Around(() => target.localScale, (s, e) => s + punch * Punch(e, vibrato, elasticity), v => target.localScale = v, duration).SetTarget(target);

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f)
            => DOTween.Around(() => target.localPosition, (s, e) => s + Shake(strength, e), v => target.localPosition = v, duration).SetTarget(target);

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f)
            => DOTween.Around(() => target.localEulerAngles, (s, e) => s + Shake(strength, e), v => target.localEulerAngles = v, duration).SetTarget(target);

        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f)
            => DOTween.Around(() => target.localScale, (s, e) => s + Shake(strength, e), v => target.localScale = v, duration).SetTarget(target);

        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
            => Path(() => target.position, v => target.position = v, path, duration, pathType).SetTarget(target);

        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
            => Path(() => target.localPosition, v => target.localPosition = v, path, duration, pathType).SetTarget(target);

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
            => DOTween.To(() => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, (a, b, s) => a + (b - a) * s, (a, b) => a + b).SetTarget(target);

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
            => DOTween.To(() => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, (a, b, s) => a + (b - a) * s, (a, b) => a + b).SetTarget(target);

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
            => DOTween.To(() => target.color, c => target.color = c, endValue, duration, LerpColor,
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a)).SetTarget(target);

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
            => DOTween.To(() => target.color.a, a => { Color c = target.color; target.color = new Color(c.r, c.g, c.b, a); },
                endValue, duration, LerpFloat, (a, b) => a + b).SetTarget(target);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => DOTween.To(() => target.alpha, a => target.alpha = a, endValue, duration, LerpFloat, (a, b) => a + b).SetTarget(target);

        public static Tweener DOColor(this Material target, Color endValue, float duration)
            => DOTween.To(() => target.color, c => target.color = c, endValue, duration, LerpColor,
                (a, b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a)).SetTarget(target);

        public static Tweener DOFade(this Material target, float endValue, float duration)
            => DOTween.To(() => target.color.a, a => { Color c = target.color; target.color = new Color(c.r, c.g, c.b, a); },
                endValue, duration, LerpFloat, (a, b) => a + b).SetTarget(target);

        public static Tweener DOFieldOfView(this Camera target, float endValue, float duration)
            => DOTween.To(() => target.fieldOfView, f => target.fieldOfView = f, endValue, duration, LerpFloat, (a, b) => a + b).SetTarget(target);

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
            => DOTween.To(() => target.fillAmount, f => target.fillAmount = f, endValue, duration, LerpFloat, (a, b) => a + b).SetTarget(target);

        private static Vector3 Lerp(Vector3 a, Vector3 b, float s) => a + (b - a) * s;
        private static Vector3 Add(Vector3 a, Vector3 b) => a + b;
        private static float LerpFloat(float a, float b, float s) => a + (b - a) * s;
        private static Color LerpColor(Color a, Color b, float s)
            => new Color(a.r + (b.r - a.r) * s, a.g + (b.g - a.g) * s, a.b + (b.b - a.b) * s, a.a + (b.a - a.a) * s);

        // Euler tween; in Fast mode (not relative) each axis turns the short way round.
        private static Tweener Rotate(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            Tweener t = null;
            t = DOTween.To(getter, setter, endValue, duration, (a, b, s) =>
            {
                if (mode == RotateMode.Fast && !t.isRelative) b = a + new Vector3(DeltaAngle(a.x, b.x), DeltaAngle(a.y, b.y), DeltaAngle(a.z, b.z));
                return Lerp(a, b, s);
            }, Add);
            return t;
        }

        private static float DeltaAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }

        // A decaying oscillation that starts and ends at 0; backswings are scaled by elasticity.
        private static float Punch(float e, int vibrato, float elasticity)
        {
            if (e >= 1f) return 0f;
            float wave = MathF.Sin(e * MathF.PI * Math.Max(1, vibrato));
            return (wave < 0f ? wave * elasticity : wave) * (1f - e);
        }

        // A random offset within strength, fading out to nothing at the end.
        private static Vector3 Shake(Vector3 strength, float e)
        {
            float fade = e >= 1f ? 0f : 1f - e;
            return new Vector3(strength.x * R(), strength.y * R(), strength.z * R()) * fade;
        }

        private static float R() => (float)(random.NextDouble() * 2.0 - 1.0);

        // Moves at constant speed through the start position and the waypoints (added to the start when the
        // tween is relative), along straight segments or a Catmull-Rom curve.
        private static Tweener Path(Func<Vector3> getter, Action<Vector3> setter, Vector3[] waypoints, float duration, PathType type)
        {
            Tweener t = null;
            Vector3[] pts = null;
            float[] lengths = null;
            t = DOTween.Around(getter, (start, e) =>
            {
                if (pts == null)
                {
                    pts = new Vector3[waypoints.Length + 1];
                    lengths = new float[pts.Length];
                    pts[0] = start;
                    for (int i = 0; i < waypoints.Length; i++)
                    {
                        pts[i + 1] = t.isRelative ? start + waypoints[i] : waypoints[i];
                        lengths[i + 1] = lengths[i] + (pts[i + 1] - pts[i]).magnitude;
                    }
                }
                float total = lengths[lengths.Length - 1];
                if (pts.Length < 2 || total <= 0f) return pts[pts.Length - 1];
                float d = e * total;
                int seg = 0;
                while (seg < pts.Length - 2 && d > lengths[seg + 1]) seg++;
                float segLength = lengths[seg + 1] - lengths[seg];
                float u = segLength > 0f ? (d - lengths[seg]) / segLength : 1f;
                if (type == PathType.Linear) return Lerp(pts[seg], pts[seg + 1], u);
                Vector3 p0 = pts[Math.Max(seg - 1, 0)], p1 = pts[seg], p2 = pts[seg + 1], p3 = pts[Math.Min(seg + 2, pts.Length - 1)];
                return (p1 * 2f + (p2 - p0) * u + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * (u * u) + (p1 * 3f - p0 - p2 * 3f + p3) * (u * u * u)) * 0.5f;
            }, setter, duration);
            return t;
        }
    }
}
