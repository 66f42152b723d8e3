/*
 * Fades its canvas group, but only while its own GameObject is active.
 */
using UnityEngine;

namespace Astrea
{
    public class PatchNotesSettingsButton : MonoBehaviour
    {
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;

        public void Fade(bool value)
        {
            // An inactive button ignores fade requests entirely.
            if (gameObject.activeSelf == false) return;
            fadeCanvasGroup.Fade(value);
        }
    }
}
