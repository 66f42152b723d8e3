/*
 * Removes the parent object of the skip fill image on Awake; the pointer down and up handlers do
 * nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Astrea
{
    public class SkipButtonMobileController : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private float speedTimeBySecond = 2f;
        [SerializeField] private Image skipConfirmFilling;
        [SerializeField] private UnityEvent skipButtonUnityEvent;
        
        private bool isHolding;

        private void Awake()
        {
            // Destroys the parent rather than only the image, so everything under that parent goes
            // too.
            Destroy(skipConfirmFilling.transform.parent.gameObject);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }
    }
}
