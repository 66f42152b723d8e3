using UnityEngine;
using GalreNia.Localization;

namespace Astrea
{
    /// <summary>
    /// Rebuilds the button layout once at start and again on every language change, so the width
    /// follows the new text length.
    /// </summary>
    public class SkipCutsceneButton : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private RectTransform rectTransform = null;

        private void Start()
        {
            // Repaint UI when Language Changed
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
            // The handler is never removed, so it stays attached after this object is destroyed.
            ReferenceSingleton<LocalizationManager>.Instance.OnLanguageChanged += delegate
            {
                UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
            };
        }
    }
}
