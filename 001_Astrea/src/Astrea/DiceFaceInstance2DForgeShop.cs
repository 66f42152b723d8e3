/*
 * A two-dimensional dice face shown as a forge shop slot and paired with the ShopItemInstance that
 * sells it.
 */
using UnityEngine;

namespace Astrea {
    public class DiceFaceInstance2DForgeShop : DiceFaceInstance2D {
#region Public

        [SerializeField] private ShopItemInstance shopItemInstance;
        public ShopItemInstance ShopItemInstance { get { return shopItemInstance; } }
#endregion
#region Func

        /// <summary>
        /// Shows the face with a null first argument, then turns the outline circle on for shop
        /// display.
        /// </summary>
        public void InitializeShop(DiceFace diceFace) {
            Initialize(null, diceFace);
            outlineCircle.gameObject.SetActive(true);
        }
#endregion
    }
}
