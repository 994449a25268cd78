// Stand-in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions and the UI module): tweens on
// Transform (local rotate, scale, punch scale, path), UI Graphic, Material and CanvasGroup fade and Camera field
// of view. Each tween's target is the component it animates.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }
    public enum PathType { Linear, CatmullRom }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration, Lerp, Add).SetTarget(target);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => Rotate(() => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, mode).SetTarget(target);

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
            => DOTween.Around(() => target.localScale, (s, e) => s + punch * Punch(e, vibrato, elasticity), v => target.localScale = v, duration).SetTarget(target);

        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
            => Path(() => target.position, v => target.position = v, path, duration, pathType).SetTarget(target);

        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear)
            => Path(() => target.localPosition, v => target.localPosition = v, path, duration, pathType).SetTarget(target);

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
            => DOTween.To(() => target.color.a, a => { Color c = target.color; target.color = new Color(c.r, c.g, c.b, a); },
                endValue, duration, LerpFloat, (a, b) => a + b).SetTarget(target);

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
            => DOTween.To(() => target.alpha, a => target.alpha = a, endValue, duration, LerpFloat, (a, b) => a + b).SetTarget(target);

        public static Tweener DOFade(this Material target, float endValue, float duration)
            => DOTween.To(() => target.color.a, a => { Color c = target.color; target.color = new Color(c.r, c.g, c.b, a); },
                endValue, duration, LerpFloat, (a, b) => a + b).SetTarget(target);

        public static Tweener DOFieldOfView(this Camera target, float endValue, float duration)
            => DOTween.To(() => target.fieldOfView, f => target.fieldOfView = f, endValue, duration, LerpFloat, (a, b) => a + b).SetTarget(target);

        private static Vector3 Lerp(Vector3 a, Vector3 b, float s) => a + (b - a) * s;
        private static Vector3 Add(Vector3 a, Vector3 b) => a + b;
        private static float LerpFloat(float a, float b, float s) => a + (b - a) * s;

        // Euler tween; in Fast mode (not relative) each axis turns the short way round.
        private static Tweener Rotate(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration, RotateMode mode)
        {
            Tweener t = null;
            t = DOTween.To(getter, setter, endValue, duration, (a, b, s) =>
            {
                // WorldAxisAdd and LocalAxisAdd get no handling of their own in this stub: like
                // FastBeyond360, they tween the Euler angles straight to endValue. In DOTween,
                // these two modes instead add endValue as a rotation about the world or local
                // axes.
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
