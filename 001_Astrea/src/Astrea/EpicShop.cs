/*
 * Shop asset for the epic shop that adds two item definitions: EpicShopPanel binds one to every
 * epic dice slot and the other to every omen slot.
 */
using UnityEngine;

namespace Astrea {
    [CreateAssetMenu(fileName = "EpicShop", menuName = "Data/Shop/EpicShop", order = 0)]
    public class EpicShop : GenericShop {
#region Dice Shop

        [SerializeField] private ShopItem epicDiceShopItem;

#endregion

#region Omen Shop

        [SerializeField] private ShopItem omenShopItem;

#endregion

#region Public

        public ShopItem EpicDiceShopItem { get { return epicDiceShopItem; } }
        public ShopItem OmenShopItem { get { return omenShopItem; } }

#endregion
    }
}
