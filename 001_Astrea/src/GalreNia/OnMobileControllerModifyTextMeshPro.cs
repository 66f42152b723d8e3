/*
 * Stores an optional TextMeshPro font size and maximum font size as floats. Each value appears in
 * the Inspector only when its paired toggle is on.
 */
using DG.Tweening;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalreNia
{
    public class OnMobileControllerModifyTextMeshPro : MonoBehaviour
    {
        [Header("Variables")]
        [SerializeField] private bool enableFontSize;
        [SerializeField, ShowIf("enableFontSize")] private float fontSize;
        [SerializeField] private bool enableFontSizeMax;
        [SerializeField, ShowIf("enableFontSizeMax")] private float fontSizeMax;
    }

}
