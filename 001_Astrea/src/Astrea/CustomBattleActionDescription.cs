/*
 * Base for the custom description builders that BaseBattleActionData calls when its custom
 * description is enabled. Subclasses override GetActionDescription, which returns empty text here.
 * Helpers give the action's raw localized _D text, turn the unlockables amount into the localized
 * X, and return the fixed value 9999999 from GetNumberToReplaceWithX.
 */
using GalreNia.Variables;
using NaughtyAttributes;
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    public class CustomBattleActionDescription : CustomBattleActionDescriptionSpecifics
    {
        [SerializeField] private bool enableCustomActionDescritionID;
        [SerializeField, ShowIf("enableCustomActionDescritionID")] private string customActionDescritionID;

        public string CustomActionDescritionID => customActionDescritionID;

        protected bool isOnBattleScene => GameScenesUtils.IsBattleScene();
        protected LocalizationManager localizationManager => ReferenceSingleton<LocalizationManager>.Instance;

        public virtual string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            return "";
        }

        protected virtual string GetRawLocalizedDescription(BattleAction battleAction)
        {
            return localizationManager.GetLocalizedString(battleAction.BaseBattleActionData.ActionIDDescription);
        }

        /// <summary>
        /// The comparison is on text, so only an amount string exactly equal to
        /// EffectsValues.UNLOCKABLES_VALUE becomes X; a bonus form such as 5(3+2) passes through
        /// unchanged.
        /// </summary>
        protected string GetAmountWithUnlockablesModification(string amountModified)
        {
            if (amountModified == EffectsValues.UNLOCKABLES_VALUE.ToString())
            {
                return localizationManager.GetLocalizedX();
            }
            return amountModified;
        }

        protected int GetNumberToReplaceWithX()
        {
            return 9999999;
        }
    }
}
