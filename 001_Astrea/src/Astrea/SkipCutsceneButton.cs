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

        private System.Action onLanguageChanged;

        private void Start()
        {
            // Repaint UI when Language Changed
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
            // The handler is removed in OnDestroy, so a destroyed button is not rebuilt.
            onLanguageChanged = delegate
            {
                UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
            };
            ReferenceSingleton<LocalizationManager>.Instance.OnLanguageChanged += onLanguageChanged;
        }

        private void OnDestroy()
        {
            ReferenceSingleton<LocalizationManager>.Instance.OnLanguageChanged -= onLanguageChanged;
        }
    }
}
