/*
 * Controls zoom on a reward item through UI pointer events and explicit joystick calls instead of
 * Unity mouse callbacks, whose overrides do nothing. Pointer enter zooms only when CheckIfZoom
 * allows it, while pointer exit and the joystick methods always call the base zoom code. The shop
 * and dice flags pick which reward instance decides whether zoom is still allowed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using NaughtyAttributes;

namespace Astrea
{
    public class RewardZoomableInstance : ZoomableInstance, IPointerEnterHandler, IPointerExitHandler
    {
        [Header("Shop")]
        [SerializeField] private bool shop;
        [SerializeField] private bool dice;
        [SerializeField] [ShowIf(nameof(diceShop))] private DiceRewardInstance diceRewardInstance;
        [SerializeField] [ShowIf(nameof(companionShop))] private CompanionRewardInstance companionRewardInstance;

        /// <summary>
        /// Set from other code to block pointer zoom. The joystick methods ignore it.
        /// </summary>
        [HideInInspector] public bool DisableZoom;

        private bool diceShop
        {
            get
            {
                return shop && dice;
            }
        }

        private bool companionShop
        {
            get
            {
                return shop && !dice;
            }
        }

        /// <summary>
        /// Emptied so the base mouse callbacks never fire twice alongside the pointer handlers.
        /// </summary>
        public override void OnMouseOver()
        {
            return;
        }

        public override void OnMouseExit()
        {
            return;
        }        
        
        public void OnMouseOverJoystick()
        {
            base.OnMouseOver();
        }

        public void OnMouseExitJoystick()
        {
            base.OnMouseExit();
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if(CheckIfZoom() == false)
            {
                return;
            }
            base.OnMouseOver();
        }

        /// <summary>
        /// Exit is unconditional, so a zoom started earlier always ends even if picking has since
        /// disabled new zoom.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            base.OnMouseExit();
        }

        private bool CheckIfZoom()
        {
            if (DisableZoom)
            {
                return false;
            }
            // Outside a shop, zoom is always allowed unless disabled. A dice shop item stops
            // zooming once picked. A companion item stops zooming once picked or at max level.
            if (shop == true)
            {
                if (diceShop == true)
                {
                    if (diceRewardInstance.DicePicked == true)
                    {
                        return false;
                    }
                }
                else
                {
                    if (companionRewardInstance.SentinelPicked == true || companionRewardInstance.SentinelOnMaxLevel == true)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
