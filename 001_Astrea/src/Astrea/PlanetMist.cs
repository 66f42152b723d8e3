/*
 * Places a character's planet mist image, starting at alpha 0; MistImage exposes the image to
 * other code.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class PlanetMist : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Image mistImage;
        [SerializeField] private RectTransform rectTransform;

        public Image MistImage => mistImage;

        public void Initialize(Character character)
        {
            mistImage.sprite = character.PlanetMistSprite;
            mistImage.SetAlpha(0);
            // Without the adjustment flag, the mist sits at the local origin.
            if (character.EnablePlanetMistSpritePositionAdjustment)
            {
                rectTransform.localPosition = character.PlanetMistSpritePositionAdjustment;
            }
			else
            {
				rectTransform.localPosition = Vector2.zero;
			}

			mistImage.SetNativeSize();
			// The mist is drawn at twice its native size; for example, 300 by 200 becomes 600 by
			// 400.
			mistImage.rectTransform.sizeDelta *= 2;
		}
    }
}
