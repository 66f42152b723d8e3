/*
 * Builds a two-line description with an effect line followed by a hex die line. The
 * AmountAsStatusDiceAmount flag decides which line gets the modified amount and which gets a fixed
 * value.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EffectGainStatusDiceCustomDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Any/EffectGainStatusDiceCustomDescription", order = 0)]
    public class EffectGainStatusDiceCustomDescription : CustomBattleActionDescription
    {
        public override string GetActionDescription(string amountModified, BattleAction battleAction)
        {
            EffectGainStatusDiceAction effectGainStatusDiceAction = battleAction as EffectGainStatusDiceAction;
            // When AmountAsStatusDiceAmount is set, the effect shows its configured EffectAmount
            // and the modified amount moves to the hex line; otherwise the effect gets the
            // modified amount.
            string ret = effectGainStatusDiceAction.EffectAction.GetActionDescription(effectGainStatusDiceAction.AmountAsStatusDiceAmount ? 
                                                                                       effectGainStatusDiceAction.EffectAmount : 
                                                                                       GetAmountWithoutEquation(amountModified));
            
            HexAction hexAction = effectGainStatusDiceAction.HexAction;
            string hexActionDescription = "";

            if(effectGainStatusDiceAction.OnlyAddIfNoHexDieOnDicePool)
            {
                // Conditional form: the IfYouHaveNoSpecificDie template takes the Hex_N name and a
                // one-die hex description lowercased for mid-sentence use. It carries its own
                // trailing newline, so the result ends with a line break.
                hexActionDescription = Smart.Format(localizationManager.GetLocalizedString("IfYouHaveNoSpecificDie"),
                                                    localizationManager.GetLocalizedString("Hex_N"),
                                                    hexAction.GetActionDescription(1).LowercaseFirst()) + "\n";
            }
            else
            {
                // E.g. with the flag set and an amount that strips to 3, the line describes 3 hex
                // dice; without the flag it describes 1.
                hexActionDescription = hexAction.GetActionDescription(effectGainStatusDiceAction.AmountAsStatusDiceAmount ? 
                                                                      GetAmountWithoutEquation(amountModified) : 1);
            }

            return ret + "\n" + hexActionDescription;
        }
    }
}
