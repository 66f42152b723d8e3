/*
 * Fades this object's canvas group in or out when the compendium glyphs are toggled.
 */
using UnityEngine;

namespace Astrea
{
    public class StatisticsShoulderGlyphsRingOrbitMenu : MonoBehaviour
    {
        public void OnToggleRingOrbitMenuCompendiumGlyphs(bool value) => GetComponent<FadeCanvasGroup>().Fade(value);
    }
}
