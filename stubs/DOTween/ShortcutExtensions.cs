// Stands in for DOTween's shortcut extensions (DG.Tweening): DOMove, DOScale, DOFade... on Unity components.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(Vector3.one * endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => F(target.localScale), v => target.localScale = V(v), F(endValue), duration);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => F(target.position), v => target.position = V(v), F(endValue), duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new[] { target.localPosition.x }, v =>
            {
                Vector3 p = target.localPosition;
                p.x = v[0];
                target.localPosition = p;
            }, new[] { endValue }, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new[] { target.localPosition.y }, v =>
            {
                Vector3 p = target.localPosition;
                p.y = v[0];
                target.localPosition = p;
            }, new[] { endValue }, duration);
        }

        // FastBeyond360: turns all the way to the end value, full turns included.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(target, () => F(target.eulerAngles), v => target.eulerAngles = V(v), F(endValue), duration, mode != RotateMode.FastBeyond360);
        }

        // LocalAxisAdd: endValue is a rotation added about the local axes, not a target orientation.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.LocalAxisAdd)
            {
                Quaternion start = Quaternion.identity;
                return new Tweener(target, () =>
                {
                    start = target.localRotation;
                    return new float[3];
                }, v => target.localRotation = start * Quaternion.Euler(V(v)), F(endValue), duration);
            }
            // Every mode except LocalAxisAdd arrives here with the shortest-way flag set, so
            // FastBeyond360 turns like Fast in this stub, while DOTween's DOLocalRotate with
            // FastBeyond360 makes the full turns to the end value.
            return new Tweener(target, () => F(target.localEulerAngles), v => target.localEulerAngles = V(v), F(endValue), duration, true);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new Tweener(target, () => F(target.color), v => target.color = new Color(v[0], v[1], v[2], v[3]), F(endValue), duration);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new Tweener(target, () => new[] { target.color.a }, v =>
            {
                Color c = target.color;
                c.a = v[0];
                target.color = c;
            }, new[] { endValue }, duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tweener(target, () => new[] { target.alpha }, v => target.alpha = v[0], new[] { endValue }, duration);
        }

        // Returns how many tweens on the target were killed.
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        // Returns how many paused tweens on the target were set playing.
        public static int DOPlay(this Component target)
        {
            return DOTween.Play(target);
        }

        private static float[] F(Vector3 v)
        {
            return new[] { v.x, v.y, v.z };
        }

        private static float[] F(Color c)
        {
            return new[] { c.r, c.g, c.b, c.a };
        }

        private static Vector3 V(float[] v)
        {
            return new Vector3(v[0], v[1], v[2]);
        }
    }
}
