/*
 * Shows a rune slot as enabled, disabled or empty by switching which of its two images'
 * GameObjects is active.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class RuneSlot : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private Image runeDisabledSprite;
        [SerializeField] private Image runeEnabledSprite;

        public void ToggleRuneSlotSprite(bool toggle)
        {
            if (toggle)
            {
                runeDisabledSprite.gameObject.SetActive(false);
                runeEnabledSprite.gameObject.SetActive(true);
            }
            else
            {
                runeDisabledSprite.gameObject.SetActive(true);
                runeEnabledSprite.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hides both images. ToggleRuneSlotSprite always leaves exactly one of them active.
        /// </summary>
        public void DisableRuneSlotSprite()
        {
            runeDisabledSprite.gameObject.SetActive(false);
            runeEnabledSprite.gameObject.SetActive(false);
        }
    }
}
