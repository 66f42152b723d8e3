/*
 * Builds the duplicate-dice button description by joining localized lines and filling their
 * placeholders with prices from the linked DuplicateShopItem. An extra line is appended outside
 * the demo, and another while mapHandler.IsOnAstreasHeart is true. A final line from the destroy
 * item's text shows the per-purchase step.
 */
using GalreNia.CanvasGroups;
using GalreNia.Events;
using System.Linq;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea {
    [CreateAssetMenu(fileName = "DuplicateDiceShopItemCustomButtonDescriptionData", menuName = "Data/UIDescriptionData/DuplicateDiceShopItemCustomButtonDescriptionData", order = 0)]
    public class DuplicateDiceShopItemCustomButtonDescriptionData : CustomButtonDescriptionData {
        private const string duplicateShopItemNonDemoLevelsID = "DuplicateShopItemNonDemoLevels_D";
        private const string duplicateShopItemAstreasLevelID = "DuplicateShopItemAstreasLevel_D";
        private const string destroyShopItemID = "DestroyShopItem_D";

        [SerializeField] private DuplicateShopItem duplicateShopItem;
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private GameController gameController;

        public override string GetLocalizedDescription(string id) {
            var _localizedString = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id);
            if(!gameController.IsDemo) {
                _localizedString += "\n" + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(duplicateShopItemNonDemoLevelsID);
            }
            if(mapHandler.IsOnAstreasHeart) {
                _localizedString += "\n" + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(duplicateShopItemAstreasLevelID);
            }
            // Only the last line of this localized text is used: the string is split on newlines,
            // and Last() is formatted with the per-purchase step and appended after its own
            // newline.
            var _splitedLocalizedDestroyShopCostIncreasePerLevel = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(destroyShopItemID).Split('\n');
            // The format arguments come from duplicateCosts entries 0 to 2, so every placeholder
            // in the joined text indexes into that list, and the array needs at least three
            // entries.
            return Smart.Format(_localizedString, duplicateShopItem.GetCostWithModificationsExternal(0), duplicateShopItem.GetCostWithModificationsExternal(1), duplicateShopItem.GetCostWithModificationsExternal(2), duplicateShopItem.GetCostWithModificationsExternal(2)) + "\n" + Smart.Format(_splitedLocalizedDestroyShopCostIncreasePerLevel.Last(), duplicateShopItem.CostIncreasePerLevel);
        }
    }
}
