// Stand-in of DOTween's shortcut tweens on Unity UI: a Text's color, each channel moved linearly.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions46
    {
        public static Tweener DOColor(this Text target, Color endValue, float duration)
        {
            Color start = default(Color);
            return TweenManager.Play(new ActionTweener(target, duration,
                () => start = target.color,
                t => target.color = new Color(
                    Mathf.Lerp(start.r, endValue.r, t),
                    Mathf.Lerp(start.g, endValue.g, t),
                    Mathf.Lerp(start.b, endValue.b, t),
                    Mathf.Lerp(start.a, endValue.a, t))));
        }
    }
}
