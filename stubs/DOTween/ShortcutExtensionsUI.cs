// Stand-in for DOTween's UI shortcuts (DG.Tweening): colour, fade and fill tweens on UI graphics (Image, TMP text).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensionsUI
    {
        public static Tweener DOColor(this Graphic target, Color endValue, float duration) =>
            ShortcutExtensions.On(target, ValueTween.Color(() => target.color, c => target.color = c, endValue, duration));

        public static Tweener DOFade(this Image target, float endValue, float duration) =>
            ShortcutExtensions.On(target, ValueTween.Float(() => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration));

        public static Tweener DOFillAmount(this Image target, float endValue, float duration) =>
            ShortcutExtensions.On(target, ValueTween.Float(() => target.fillAmount, f => target.fillAmount = f, endValue, duration));
    }
}
