/*
 * Base for shop joystick input. Subclasses supply the shuffle and confirm slot numbers and refill
 * zoomableInstances after base Initialize stores the panel and clears the list. The helpers read
 * shop state from that stored panel, and EnableShopJoystickInput rebuilds navigation by re-running
 * the virtual Initialize with it.
 */
using UnityEngine;
using Astrea;
using UnityEngine.UI;
using GalreNia;

namespace Astrea
{
    public abstract class ShopJoystickInput : RewardJoystickInput
    {
        protected ShopPanel shopPanel;

        protected bool shuffleButtonPressed;
        protected abstract int GetShuffleButtonIndex();
        protected abstract int GetConfirmButtonIndex();
        protected override bool IsShuffleButtonActive()
        {
            return shopPanel.ShuffleShopItemInstance.IsShopItemInstanceActive;
        }
        protected bool IsConfirmButtonActive()
        {
            return shopPanel.ConfirmButtonZoomableInstance.gameObject.activeInHierarchy;
        }        
        protected bool WasConfirmButtonPressed()
        {
            return shopPanel.ConfirmButtonZoomableInstance == GetCurrentZoomableInstance();
        }
        public virtual void Initialize(ShopPanel shopPanel)
        {
            this.shopPanel = shopPanel;
            zoomableInstances.Clear();
        }
        public void EnableShopJoystickInput()
        {
            Initialize(shopPanel);
        }
    }
}
