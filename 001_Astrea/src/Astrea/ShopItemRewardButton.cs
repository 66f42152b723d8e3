/*
 * Reward button for a shop item. Confirming or closing the shop clears its outline, and a confirm
 * while selected forwards the purchase to its ShopItemInstance.
 */
using UnityEngine;

namespace Astrea
{
    [RequireComponent(typeof(ZoomableInstance))]
    public class ShopItemRewardButton : RewardButton
    {
        [SerializeField] private ShopItemInstance shopItemInstance;

        public override void OnConfirmRewardButtonPressed()
        {
            SetOutlineBrightness(0f);

            if (selected)
            {
                shopItemInstance.ConfirmShopItemButtonPressed();
            }
        }

        public void OnCloseShopButtonPressed()
        {
            SetOutlineBrightness(0f);
        }
    }
}
