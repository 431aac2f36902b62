// Stand-in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions): the DO* methods src/ calls on
// Transform, RectTransform, SpriteRenderer, UI Graphic (Image, Text), AudioSource, Camera and Light.
// Each returns a Tweener whose target is the component; start values are read on the tween's first update.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        // Transform
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration, bool snapping = false) =>
            Vec(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) =>
            Float(t, () => t.localPosition.x, x => { var v = t.localPosition; v.x = x; t.localPosition = v; }, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            Float(t, () => t.localPosition.y, y => { var v = t.localPosition; v.y = y; t.localPosition = v; }, endValue, duration);

        public static Tweener DOScale(this Transform t, float endValue, float duration) =>
            Vec(t, () => t.localScale, v => t.localScale = v, new Vector3(endValue, endValue, endValue), duration);

        // Rotation: from the current rotation to Euler(end) (relative: current * Euler(end)); every mode turns the short way.
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(t, true, endValue, duration);

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(t, false, endValue, duration);

        // Punch: the local scale/position swings toward punch and back, vibrato times, with decaying amplitude;
        // elasticity (0..1) is how far it swings past the start; it ends exactly at the start.
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            Punch(t, () => t.localScale, v => t.localScale = v, punch, duration, vibrato, elasticity);

        public static Tweener DOPunchPosition(this Transform t, Vector3 punch, float duration, int vibrato = 10,
            float elasticity = 1f, bool snapping = false) =>
            Punch(t, () => t.localPosition, v => t.localPosition = v, punch, duration, vibrato, elasticity);

        // Shake: the local position moves through vibrato random offsets (UnityEngine.Random) within strength, shrinking
        // to nothing with fadeOut, and ends exactly at the start. The float strength shakes x and y only; randomness is unused.
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
            DOShakePosition(t, duration, new Vector3(strength, strength, 0f), vibrato, randomness, snapping, fadeOut);

        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90f, bool snapping = false, bool fadeOut = true) =>
            new Tweener(t, duration, tw =>
            {
                Vector3 start = t.localPosition;
                int n = Math.Max(2, vibrato);
                var points = new Vector3[n + 1];
                for (int i = 1; i < n; i++)
                    points[i] = new Vector3(UnityEngine.Random.Range(-1f, 1f) * strength.x, UnityEngine.Random.Range(-1f, 1f) * strength.y,
                        UnityEngine.Random.Range(-1f, 1f) * strength.z) * (fadeOut ? 1f - (float)i / n : 1f);
                return p =>
                {
                    if (p >= 1f || p <= 0f) { t.localPosition = start; return; }
                    float x = p * n;
                    int i = Math.Min((int)x, n - 1);
                    t.localPosition = start + points[i] + (points[i + 1] - points[i]) * (x - i);
                };
            });

        // RectTransform, Camera, Light, AudioSource
        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration) =>
            Vec(t, () => t.sizeDelta, v => t.sizeDelta = v, endValue, duration);

        public static Tweener DOOrthoSize(this Camera c, float endValue, float duration) =>
            Float(c, () => c.orthographicSize, v => c.orthographicSize = v, endValue, duration);

        public static Tweener DOIntensity(this Light l, float endValue, float duration) =>
            Float(l, () => l.intensity, v => l.intensity = v, endValue, duration);

        public static Tweener DOFade(this AudioSource a, float endValue, float duration) =>
            Float(a, () => a.volume, v => a.volume = v, endValue, duration);

        // Colours: DOFade changes alpha only
        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration) =>
            Float(r, () => r.color.a, x => { var c = r.color; c.a = x; r.color = c; }, endValue, duration);

        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            Float(g, () => g.color.a, x => { var c = g.color; c.a = x; g.color = c; }, endValue, duration);

        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration) =>
            Col(r, () => r.color, c => r.color = c, endValue, duration);

        public static Tweener DOColor(this Graphic g, Color endValue, float duration) =>
            Col(g, () => g.color, c => g.color = c, endValue, duration);

        // Helpers: the start value is read when the tween starts; only rotations are made relative (CustomAnim1).
        internal static Tweener Float(UnityEngine.Object target, Func<float> get, Action<float> set, float end, float duration) =>
            new Tweener(target, duration, tw =>
            {
                float s = get();
                return p => set(s + (end - s) * p);
            });

        static Tweener Vec(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            new Tweener(target, duration, tw =>
            {
                Vector3 s = get();
                return p => set(Vector3.LerpUnclamped(s, end, p));
            });

        static Tweener Col(UnityEngine.Object target, Func<Color> get, Action<Color> set, Color end, float duration) =>
            new Tweener(target, duration, tw =>
            {
                Color s = get();
                return p => set(Color.LerpUnclamped(s, end, p));
            });

        static Tweener Rotate(Transform t, bool local, Vector3 euler, float duration) =>
            new Tweener(t, duration, tw =>
            {
                Quaternion s = local ? t.localRotation : t.rotation;
                Quaternion e = tw.relative ? s * Quaternion.Euler(euler) : Quaternion.Euler(euler);
                return p =>
                {
                    Quaternion q = p >= 1f ? e : Quaternion.SlerpUnclamped(s, e, p);
                    if (local) t.localRotation = q; else t.rotation = q;
                };
            });

        static Tweener Punch(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 punch, float duration,
            int vibrato, float elasticity) =>
            new Tweener(t, duration, tw =>
            {
                Vector3 s = get();
                float elastic = Math.Clamp(elasticity, 0f, 1f);
                return p =>
                {
                    if (p >= 1f || p <= 0f) { set(s); return; }
                    float w = MathF.Sin(p * Math.Max(1, vibrato) * 2f * MathF.PI) * (1f - p);
                    set(s + punch * (w < 0f ? w * elastic : w));
                };
            });
    }
}
