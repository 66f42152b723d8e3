/*
 * Stores a four-component raycast padding value that is set in the Inspector.
 */
using DG.Tweening;
using UnityEngine;

namespace GalreNia
{
    public class OnMobileControllerModifyRaycastPadding : MonoBehaviour
    {
        [SerializeField] private Vector4 raycastPadding;

    }

}
