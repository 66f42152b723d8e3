/*
 * Pairs a ShopItem asset with the ShopItemInstance that ShopPanel initializes with it.
 */
using System;

namespace Astrea
{
    [Serializable]
    public class FixedShopItem
    {
        public ShopItem shopItem;
        public ShopItemInstance shopItemInstance;
    }
}
