/*
 * Follows the same toggle-and-value pattern as the TextMeshPro variant. It stores an integer font
 * size, an integer maximum font size and a Vector4 margin. Each appears in the Inspector only when
 * its toggle is set.
 */
using DG.Tweening;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalreNia
{
    public class OnMobileControllerModifyTextMeshProUGUI : MonoBehaviour
    {
        [Header("Variables")]
        [SerializeField] private bool enableFontSize;
        /// <summary>
        /// These sizes are whole numbers here, unlike the float sizes in the TextMeshPro variant.
        /// </summary>
        [SerializeField, ShowIf("enableFontSize")] private int fontSize;
        [SerializeField] private bool enableFontSizeMax;
        [SerializeField, ShowIf("enableFontSizeMax")] private int fontSizeMax;
        [SerializeField] private bool enableMargin;
        [SerializeField, ShowIf("enableMargin")] private Vector4 margin;
    }
}
