/*
 * Builds the hover description for the destroy-die button by filling the localized text for the
 * given id with the current per-purchase step from the linked DestroyDieShopItem, so the shown
 * step follows the harsh economy modifier whenever it is active.
 */
using GalreNia.CanvasGroups;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea {
    [CreateAssetMenu(fileName = "DestroyDieShopItemCustomButtonDescriptionData", menuName = "Data/UIDescriptionData/DestroyDieShopItemCustomButtonDescriptionData", order = 0)]
    public class DestroyDieShopItemCustomButtonDescriptionData : CustomButtonDescriptionData {
        [SerializeField] private DestroyDieShopItem destroyDieShopItem;

        public override string GetLocalizedDescription(string id) {
            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id), destroyDieShopItem.GetCurrentDifficultyLevelDestroyCostIncreaseCost());
        }
    }
}
