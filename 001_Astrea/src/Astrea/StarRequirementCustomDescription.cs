/*
 * Describes an action gated by a star ability as two lines: the serialized star ability's
 * localized requirement, then the action text. Subclasses replace only the second line by
 * overriding GetActionLocalizedDescription. By default that line is the raw template filled with
 * amountModified.
 */
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "StarRequirementCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Orion/StarRequirementCustomDescription", order = 0)]
    public class StarRequirementCustomDescription : CustomBattleActionDescription
    {
        [SerializeField] private StarAbility starAbility;
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            return GetRequirementLocalizedDescription() + "\n" + GetActionLocalizedDescription(amountModified, battleAction);
        }

        protected virtual string GetActionLocalizedDescription(string amountModified, BattleAction battleAction)
        {
            return Smart.Format(GetRawLocalizedDescription(battleAction), amountModified);
        }

        /// <summary>
        /// Public so a caller can show the requirement line on its own. It needs starAbility
        /// assigned on the asset.
        /// </summary>
        public string GetRequirementLocalizedDescription()
        {
            return starAbility.GetLocalizedRequirement();
        }
    }
}
