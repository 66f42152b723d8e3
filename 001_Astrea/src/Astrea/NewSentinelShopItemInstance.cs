/*
 * Shop slot that extends the base hide-when-bought toggle: whenever the toggle is called with
 * false, it also switches noCurrentLevelShadow off.
 */
using UnityEngine;

namespace Astrea {
    public class NewSentinelShopItemInstance : ShopItemInstance {
        [SerializeField] private GameObject noCurrentLevelShadow;

        public override void ToggleGameObjectToHideWhenBought(bool value) {
            base.ToggleGameObjectToHideWhenBought(value);
            if(!value) { 
                noCurrentLevelShadow.SetActive(false);
            }
        }
    }
}
