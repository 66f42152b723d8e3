/*
 * Stores optional RectTransform values: pivot, anchored position, size delta and local scale, each
 * paired with a bool toggle. The NaughtyAttributes ShowIf attribute hides each value in the
 * Inspector until its toggle is on.
 */
using DG.Tweening;
using NaughtyAttributes;
using UnityEngine;

namespace GalreNia
{
    public class OnMobileControllerModifyRectTransform : MonoBehaviour
    {
        [Header("Variables")]
        [SerializeField] private bool enablePivot;
        /// <summary>
        /// The ShowIf argument must match the bool field's name exactly, or the Inspector cannot
        /// find the toggle.
        /// </summary>
        [SerializeField, ShowIf("enablePivot")] private Vector2 pivot;
        [SerializeField] private bool enableAnchoredPosition;
        [SerializeField, ShowIf("enableAnchoredPosition")] private Vector2 anchoredPosition;
        [SerializeField] private bool enableSizeDelta;
        [SerializeField, ShowIf("enableSizeDelta")] private Vector2 sizeDelta;
        [SerializeField] private bool enableLocalScale;
        [SerializeField, ShowIf("enableLocalScale")] private Vector3 localScale;
    }

}
