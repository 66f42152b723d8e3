/*
 * Shows an event's picture at half its native size, so a 400×300 sprite becomes 200×150. It is
 * placed at the event's custom position when that is enabled, and at the local origin otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class EventSpritesImage : MonoBehaviour
    {
        [SerializeField] private Image eventSpriteImage;

        public void Initialize(Sprite eventSpriteImageSprite, ButtonCustomEventSetup buttonCustomEventSetup)
        {
            eventSpriteImage.sprite = eventSpriteImageSprite;
            eventSpriteImage.SetNativeSize();
            eventSpriteImage.rectTransform.sizeDelta /= 2;

            if (buttonCustomEventSetup.EnableCustomEventSpritesPosition)
                eventSpriteImage.rectTransform.localPosition = buttonCustomEventSetup.CustomEventSpritesPosition;
            else
                eventSpriteImage.rectTransform.localPosition = Vector2.zero;
        }
    }
}
