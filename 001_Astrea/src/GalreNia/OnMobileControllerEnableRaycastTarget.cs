/*
 * On Start, switches off raycast target on this object's Image, so the Image stops receiving
 * pointer raycasts; it needs an Image on the same GameObject.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace GalreNia
{
    public class OnMobileControllerEnableRaycastTarget : MonoBehaviour
    {
        private void Start()
        {
            GetComponent<Image>().raycastTarget = false;
        }
    }

}
