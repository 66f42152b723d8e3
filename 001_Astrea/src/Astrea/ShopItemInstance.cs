/*
 * Shows one shop item in the UI and handles buying it. Initialize binds an item and registers on
 * the run's gold observer, so the price text is redrawn and recolored whenever gold changes.
 * ConfirmShopItemButtonPressed charges gold, grants the reward, marks the item bought and hides
 * the one-use objects. Destroy, duplicate and forge dice rewards take a completion callback, so
 * gold is charged only when that callback runs. Other rewards are charged before they are granted.
 */
using TMPro;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Astrea
{
    public class ShopItemInstance : MonoBehaviour
    {
        [Header("Reward")]
        [SerializeField] private bool getReward;
        [Header("One Use Only")]
        [SerializeField] private bool oneUseOnly;
        [SerializeField] private GameObject[] gameObjectsToHideWhenBought;
        [Header("Components")]
        [SerializeField] private TextMeshProUGUI shopItemCostText;
        [SerializeField] private GameObject priceTagGameObject;
        [SerializeField] private bool fixedShopItem;
        [SerializeField, ShowIf("fixedShopItem")] private RectTransform iconAndTextRectTransform;
        protected ShopItem shopItem;
        protected bool wasBought;

        public bool IsShopItemInstanceActive
        {
            get
            {
                // Follows the price tag's active state in the hierarchy, so an inactive parent
                // also counts as inactive.
                return priceTagGameObject.activeInHierarchy;
            }
        }

        public ShopItem ShopItem
        {
            get
            {
                return shopItem;
            }
        }

        public bool WasBought
        {
            get
            {
                return wasBought;
            }
        }

        public void Initialize(ShopItem shopItem)
        {
            wasBought = false;

            this.shopItem = shopItem;
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentGoldObserver.Register(OnGoldChange);
            // Draws the price right away from the current gold value rather than waiting for a
            // change.
            SetShopItemCostText(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentGoldObserver.Value);

            if(fixedShopItem)
            {
                // Fixed items rebuild their icon-and-text layout so it fits the bound item.
                LayoutRebuilder.ForceRebuildLayoutImmediate(iconAndTextRectTransform);
            }

            if (oneUseOnly)
            {
                ToggleGameObjectToHideWhenBought(true);
            }
        }

        private void OnGoldChange(int newGold)
        {
            SetShopItemCostText(newGold);
        }

        public void SetShopItemCostText(int gold)
        {
            // The cost is recomputed each time, so current modifiers and discounts apply. For
            // example, gold 40 against cost 50 turns the text red, and gold 50 keeps it white.
            int cost = GetCost();
            shopItemCostText.SetText(cost.ToString());

            if (gold >= cost)
            {
                shopItemCostText.color = Color.white;
            }
            else
            {
                shopItemCostText.color = new Color(1, 0.04313726f, 0);
            }

            // Rebuilds the layout so the price tag resizes to the new text width.
            LayoutRebuilder.ForceRebuildLayoutImmediate(shopItemCostText.rectTransform);
        }

        public virtual int GetCost()
        {
            return shopItem.GetCost();
        }

        /// <summary>
        /// Initialize passes true to show these objects, and a completed purchase passes false to
        /// hide them.
        /// </summary>
        public virtual void ToggleGameObjectToHideWhenBought(bool value)
        {
            for (int i = 0; i < gameObjectsToHideWhenBought.Length; i++)
            {
                gameObjectsToHideWhenBought[i].SetActive(value);
            }
        }

        public void ConfirmShopItemButtonPressed()
        {
            if (getReward)
            {
                if(shopItem.Reward is DestroyDiceReward)
                {
                    (shopItem.Reward as DestroyDiceReward).GetReward(() => 
                    {
                        // The cost is read inside the callback, when the dice action completes,
                        // not when the button was pressed.
                        int cost = GetCost();

                        // The cost was captured above, so any effect this record has on later
                        // prices does not change the current charge.
                        ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.DestroyDiceShopItemBought();
                        BuyShopItem(cost);
                        
                        if (oneUseOnly)
                        {
                            ToggleGameObjectToHideWhenBought(false);
                        }
                    });
                }
                else if (shopItem.Reward is DuplicateDiceReward)
                {
                    (shopItem.Reward as DuplicateDiceReward).GetReward(() =>
                    {
                        int cost = GetCost();

                        ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.DuplicateDiceShopItemBought();
                        BuyShopItem(cost);

                        if (oneUseOnly)
                        {
                            ToggleGameObjectToHideWhenBought(false);
                        }
                    });
                }
                else if (shopItem.Reward is ForgeDiceReward)
                {
                    (shopItem.Reward as ForgeDiceReward).GetReward(() =>
                    {
                        int cost = GetCost();

                        BuyShopItem(cost);

                        if (oneUseOnly)
                        {
                            ToggleGameObjectToHideWhenBought(false);
                        }
                    });
                }
                else
                {
                    // Gold is deducted before the reward runs, so for a shuffle reward the shop
                    // reacts after the charge.
                    int cost = GetCost();

                    BuyShopItem(cost);
                    shopItem.Reward.GetReward();

                    if (oneUseOnly)
                    {
                        ToggleGameObjectToHideWhenBought(false);
                    }
                }
            }
            else
            {
                wasBought = true;
                // Charges the current cost directly, with no reward and no callback.
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.ModifyGold(-GetCost());

                if (oneUseOnly)
                {
                    ToggleGameObjectToHideWhenBought(false);
                }
            }
        }

        /// <summary>
        /// Sets the bought flag and deducts the given cost as a negative gold change.
        /// </summary>
        private void BuyShopItem(int cost)
        {
            wasBought = true;
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.ModifyGold(-cost);
        }
    }
}
