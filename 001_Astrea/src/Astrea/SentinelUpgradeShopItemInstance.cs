using Astrea;
using Astrea.RunModifiers;
using GalreNia.TunerLibrary;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Shop entry for upgrading one owned companion; cost depends on that companion's level.
    /// </summary>
    public class SentinelUpgradeShopItemInstance : ShopItemInstance
    {
        [SerializeField]
        private GameObject noCurrentLevelShadow;

        private RuntimeCompanion runtimeCompanion;

        public void Initialize(SentinelUpgradeShopItem sentinelUpgradeShopItem, RuntimeCompanion runtimeCompanion)
        {
            this.runtimeCompanion = runtimeCompanion;
            Initialize(sentinelUpgradeShopItem);
        }

        /// <summary>
        /// Reinitializing after an upgrade recomputes the cost from the new level.
        /// </summary>
        public void CompanionUpgradedUpdateValue()
        {
            Initialize(shopItem);
        }

        /// <summary>
        /// Price of the next level: a level 2 companion is charged the entry at index 3.
        /// </summary>
        public override int GetCost()
        {
            //get current lvl cost -> companion.CompanionLevel + 1
            return (shopItem as SentinelUpgradeShopItem).GetCost(runtimeCompanion.CompanionLevel + 1);
        }

        public override void ToggleGameObjectToHideWhenBought(bool value)
        {
            base.ToggleGameObjectToHideWhenBought(value);

            //after companion is hidden because he won't be upgraded, because he is already lvl 4, disable the shadow too
            if (!value)
            {
                noCurrentLevelShadow.SetActive(false);
            }
        }
    }
}
