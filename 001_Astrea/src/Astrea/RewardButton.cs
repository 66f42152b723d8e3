/*
 * Highlights one reward choice at a time. Pressing a button outlines its frame and raises a shared
 * event carrying its GameObject. Each button listening to that event clears its own outline unless
 * it is the one that was pressed.
 */
using GalreNia;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Astrea
{
    [RequireComponent(typeof(ZoomableInstance))]
    public class RewardButton : MonoBehaviour, IPointerDownHandler
    {
        [Header("Material Variables")]
        [SerializeField] private float outlineBrightness;

        [Header("Components")]
        [SerializeField] private Image frame;

        [Header("Reward Button Event")]
        [SerializeField] private GameObjectEvent OnRewardButtonPressed;

        protected bool selected;

        protected virtual void Awake()
        {
            // Copies the material so setting _Brightness changes only this frame, not every image
            // that shares the original.
            frame.material = new Material(frame.material);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            selected = true;
            SetOutlineBrightness(outlineBrightness);
            OnRewardButtonPressed.Raise(gameObject);
        }

        protected void SetOutlineBrightness(float value)
        {
            frame.material.SetFloat("_Brightness", value);
        }

        /// <summary>
        /// Compares GameObjects, so the pressed button keeps its outline and selected flag.
        /// </summary>
        public void OnRewardButtonPressedListener(GameObject go)
        {
            if (go != gameObject)
            {
                selected = false;
                SetOutlineBrightness(0f);
            }
        }
        
        /// <summary>
        /// Does nothing here; subclasses override it to act when the reward is confirmed.
        /// </summary>
        public virtual void OnConfirmRewardButtonPressed()
        {
        }

        public void OnSwitchBetweenSentinelUpgradeAndNewSentinelButtonPressed()
        {
            SetOutlineBrightness(0f);
        }
    }
}
