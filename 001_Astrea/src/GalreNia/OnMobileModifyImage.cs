/*
 * Stores an optional image alpha override as an integer that defaults to 1. It appears in the
 * Inspector only when enableAlpha is on.
 */
using DG.Tweening;
using Rewired.Integration.UnityUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalreNia
{
    public class OnMobileModifyImage : MonoBehaviour
    {
        [Header("Variables")]
        [SerializeField] private bool enableAlpha;
        [SerializeField, NaughtyAttributes.ShowIf("enableAlpha")] private int alpha = 1;
    }

}
