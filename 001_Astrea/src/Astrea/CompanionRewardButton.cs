/*
 * Lets the player pick, buy or upgrade a companion: in shop mode, presses are ignored once the
 * companion is picked or at max level, and confirming either upgrades, buys or chooses it before
 * dimming the outline. The skip, shuffle and close handlers only reset the outline brightness.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Astrea
{
    public class CompanionRewardButton : RewardButton
    {
        [SerializeField] CompanionRewardInstance companionRewardInstance;

        [Header("Companion Reward")]

        [SerializeField] bool shop;
        [SerializeField, NaughtyAttributes.ShowIf("shop")] private ShopItemInstance shopItemInstance;
        [SerializeField, NaughtyAttributes.ShowIf("shop")] bool companionUpgrade;

        public override void OnPointerDown(PointerEventData eventData)
        {
            if (shop)
            {
                // The base press handling is skipped entirely here, so such a button can't become
                // selected.
                if (companionRewardInstance.SentinelPicked || companionRewardInstance.SentinelOnMaxLevel)
                    return;
            }

            base.OnPointerDown(eventData);
        }

        public override void OnConfirmRewardButtonPressed()
        {
            // Confirming does nothing unless this button is selected.
            if (selected)
            {
                if (shop)
                {
                    if (companionUpgrade)
                    {
                        shopItemInstance.ConfirmShopItemButtonPressed();
                        companionRewardInstance.UpgradeCompanion();
                        SetOutlineBrightness(0);
                    }
                    else
                    {
                        // The shop item is confirmed inside the callback, so only when
                        // CompanionBought invokes it, whereas the upgrade path confirms first.
                        companionRewardInstance.CompanionBought(() =>
                        {
                            shopItemInstance.ConfirmShopItemButtonPressed();
                        });
                        SetOutlineBrightness(0);
                    }
                }
                else
                {
                    companionRewardInstance.CompanionRewardChosen();
                    SetOutlineBrightness(0);
                }


            }
        }

        public void OnSkipRewardButtonPressed()
        {
            SetOutlineBrightness(0);
        }
        public void OnShuffleRewardButtonPressed()
        {
            SetOutlineBrightness(0);
        }

        public void OnCloseShopButtonPressed()
        {
            SetOutlineBrightness(0);
        }
    }

}
