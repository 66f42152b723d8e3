/*
 * Applies an event's glow settings. The particles get a start color gradient built from the min
 * and max glow colors, and the image takes the min color. The image's size and anchored position
 * come from the setup's custom values when those are enabled, and from the serialized defaults
 * otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class EventSpritesGlow : MonoBehaviour
    {
        [SerializeField] private ParticleSystem glowParticleSystem;
        [SerializeField] private Image glowImage;
        [SerializeField] private Vector2 glowImageDefaultSize;
        [SerializeField] private Vector2 glowImageDefaultPosition;

        public void Initialize(ButtonCustomEventSetup.EventGlowColor eventGlowColor, ButtonCustomEventSetup buttonCustomEventSetup)
        {
            ParticleSystem.MainModule main = glowParticleSystem.main;
            main.startColor = new ParticleSystem.MinMaxGradient(eventGlowColor.MinGlowColor, eventGlowColor.MaxGlowColor)
            {
                mode = ParticleSystemGradientMode.RandomColor
            };

            glowImage.color = eventGlowColor.MinGlowColor;

            // The size and the position are chosen independently, so a setup may override either
            // one alone.
            if (buttonCustomEventSetup.EnableCustomGlowSize)
            {
                glowImage.rectTransform.sizeDelta = buttonCustomEventSetup.CustomGlowSize;
            }
            else
            {
                glowImage.rectTransform.sizeDelta = glowImageDefaultSize;
            }

            if (buttonCustomEventSetup.EnableCustomGlowPosition)
            {
                glowImage.rectTransform.anchoredPosition = buttonCustomEventSetup.CustomGlowPosition;
            }
            else
            {
                // The non-custom position is glowImageDefaultPosition.
                glowImage.rectTransform.anchoredPosition = glowImageDefaultPosition;
            }
        }
    }
}
