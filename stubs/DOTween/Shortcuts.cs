// Stand-in for the DOTween tween library: the shortcut extensions the scripts call, on transforms
// and sprite renderers (ShortcutExtensions) and on UI images and rect transforms
// (ShortcutExtensions46).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static Tween To(object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 end)
        {
            return DOTween.Add(new Tween(target, duration, t =>
            {
                Vector3 from = get(), to = t.relative ? from + end : end;
                return k => set(k == 1 ? to : from + (to - from) * k);
            }));
        }

        internal static Tween To(object target, float duration, Func<Color> get, Action<Color> set, Color end)
        {
            return DOTween.Add(new Tween(target, duration, t =>
            {
                // SetRelative has no effect on colour tweens in this stub, unlike DOTween, where a
                // relative colour tween adds the end colour to the start colour.
                Color from = get();
                return k => set(k == 1 ? end : from + (end - from) * k);
            }));
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.localScale, v => target.localScale = v, endValue);
        }

        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tween DOMoveX(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.position, v => target.position = new Vector3(v.x, target.position.y, target.position.z), new Vector3(endValue, 0, 0));
        }

        public static Tween DOMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.position, v => target.position = new Vector3(target.position.x, v.y, target.position.z), new Vector3(0, endValue, 0));
        }

        public static Tween DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localPosition, v => target.localPosition = new Vector3(target.localPosition.x, v.y, target.localPosition.z), new Vector3(0, endValue, 0));
        }

        /// <summary>Shakes the scale around its start by punch, dying out, and ends on the start.</summary>
        public static Tween DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            // This stub ignores elasticity, unlike DOTween, where elasticity sets how far the
            // punch swings back past the start scale.
            return DOTween.Add(new Tween(target, duration, t =>
            {
                Vector3 from = target.localScale;
                return k => target.localScale = from + punch * ((float)Math.Sin(k * Math.PI * vibrato) * (1 - k));
            })).SetEase(Ease.Linear);
        }

        public static Tween DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return To(target, duration, () => target.color, c => target.color = c, endValue);
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tween DOColor(this Graphic target, Color endValue, float duration)
        {
            return ShortcutExtensions.To(target, duration, () => target.color, c => target.color = c, endValue);
        }

        public static Tween DOFade(this Graphic target, float endValue, float duration)
        {
            Color end = target.color;
            return ShortcutExtensions.To(target, duration, () => target.color, c => target.color = new Color(target.color.r, target.color.g, target.color.b, c.a), new Color(end.r, end.g, end.b, endValue));
        }

        public static Tween DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return ShortcutExtensions.To(target, duration, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue);
        }

        /// <summary>With snapping the position moves by whole units.</summary>
        public static Tween DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping)
        {
            return ShortcutExtensions.To(target, duration, () => target.anchoredPosition, v => target.anchoredPosition = new Vector2(snapping ? (float)Math.Round(v.x) : v.x, target.anchoredPosition.y), new Vector3(endValue, 0, 0));
        }

        /// <summary>Moves to endValue while hopping numJumps times jumpPower high.</summary>
        public static Tween DOJumpAnchorPos(this RectTransform target, Vector2 endValue, float jumpPower, int numJumps, float duration)
        {
            return DOTween.Add(new Tween(target, duration, t =>
            {
                Vector3 from = target.anchoredPosition, to = endValue;
                return k => target.anchoredPosition = k == 1 ? to : from + (to - from) * k + new Vector3(0, jumpPower * (float)Math.Abs(Math.Sin(k * Math.PI * numJumps)), 0);
            })).SetEase(Ease.Linear);
        }
    }
}
