/*
 * Sets up a character's planet on the selection screen, taking the sprite, size, rotation, shadow
 * and aurora from the Character's settings.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class PlanetCharSelectionScreen : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Image planetImage;
        [SerializeField] private RectTransform planetPivotRectTransform;
        [SerializeField] private Image shadowImage;
        [SerializeField] private Sprite commonShadow;
        [SerializeField] private GameObject planetAurora;

        [SerializeField] private Vector2 commonShadowPosition = new Vector2(-35, -35);

        public RectTransform PlanetPivotRectTransform => planetPivotRectTransform;

        public void Initialize(Character character)
        {
            planetImage.sprite = character.PlanetSprite;
            planetImage.SetNativeSize();
            // The native size is scaled by 1.202; for example, a 500 by 500 sprite becomes 601 by
            // 601.
            planetImage.rectTransform.sizeDelta *= 1.202f;
            // The rotation is 0 unless it is enabled on the character.
            planetImage.rectTransform.SetRotationLocalEulerAnglesZ(character.EnablePlanetSpriteRotation ? character.PlanetSpriteRotation : 0);
            // With the custom shadow off, the common shadow sprite is used at
            // commonShadowPosition, (-35, -35) by default, with no rotation.
            shadowImage.sprite = character.EnableCustomPlanetShadow ? character.PlanetShadow : commonShadow;
            shadowImage.rectTransform.anchoredPosition = character.EnableCustomPlanetShadow ? character.PlanetShadowSpritePositionAdjustment : commonShadowPosition;
            shadowImage.rectTransform.SetRotationLocalEulerAnglesZ(character.EnableCustomPlanetShadow ? character.PlanetShadowSpriteRotation : 0);
            planetAurora.SetActive(character.EnablePlanetAurora);
        }
    }
}
