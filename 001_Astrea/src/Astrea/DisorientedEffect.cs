/*
 * Rolls a new value from a configured range for every purify and corrupt action on a die, primary
 * or enabled secondary, and leaves the actions themselves unchanged. A rolled purify value is
 * passed through the entropy hood omen hook when that hook is set; corrupt values are never passed
 * to it. Descriptions come from the effect ID plus "_D" and show the range's minimum and maximum.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "DisorientedEffect", menuName = "Data/Battle/Effects/Enemy/Disoriented Effect")]
    public class DisorientedEffect : Effect
    {
        [Header("Ranged Value")]
        [SerializeField] private RangedInt rangedValue;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // Amounts above 10000 use the separate DisorientedInf_D text with only the range,
            // formatted by string.Format rather than Smart.Format. For example, range 2 to 5 with
            // amount 20000 shows 2 and 5 but not the amount.
            if(amount > 10000)
            {
                return string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("DisorientedInf_D"), rangedValue.minValue, rangedValue.maxValue);
            }
            return base.GetEffectDescription(amount, effectOwner);
        }

        protected override string GetLocalizedDescription()
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(EffectID + "_D");
        }

        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            return base.GetEffectDescriptionWithAmountReplacedWithX(localizedDescription, rangedValue.minValue, rangedValue.maxValue, GetNumberToReplaceWithX());
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            // Arguments are minimum, maximum, then amount, so the localized text refers to them as
            // 0, 1 and 2.
            return UnityEngine.Localization.SmartFormat.Smart.Format(GetLocalizedDescription(), rangedValue.minValue, rangedValue.maxValue, amount);
        }

        public Dice RandomizeValue(Dice dice)
        {
            for (int i = 0; i < dice.GetDiceFaces(false).Length; i++)
            {
                BattleAction diceFaceBattleAction = dice.GetDiceFaces(false)[i].BattleAction;

                if (diceFaceBattleAction is PurifyAction || 
                    diceFaceBattleAction is CorruptAction)
                {
                    // Each face rolls on its own, so faces on one die can get different values.
                    dice.GetDiceFaces(false)[i].ActionValue = rangedValue.Random();
                    if (diceFaceBattleAction is PurifyAction 
                        && ReferenceSingleton<MiscOmensHandler>.Instance.EntropyHoodOmenAction != null)
                    {
                        // The hook takes the rolled value, and its result is what gets stored.
                        dice.GetDiceFaces(false)[i].ActionValue = ReferenceSingleton<MiscOmensHandler>.Instance.EntropyHoodOmenAction.Invoke(dice.GetDiceFaces(false)[i].ActionValue);
                    }
                }

                // Reassigns the same action; only values change in this method.
                dice.GetDiceFaces(false)[i].BattleAction = diceFaceBattleAction;
                if (dice.GetDiceFaces(false)[i].EnableSecondAction)
                {
                    BattleAction secondBattleAction = dice.GetDiceFaces(false)[i].SecondBattleAction;
                    if (secondBattleAction is PurifyAction ||
                        secondBattleAction is CorruptAction)
                    {
                        dice.GetDiceFaces(false)[i].SecondActionValue = rangedValue.Random();
                        if (secondBattleAction is PurifyAction
                            && ReferenceSingleton<MiscOmensHandler>.Instance.EntropyHoodOmenAction != null)
                        {
                            dice.GetDiceFaces(false)[i].SecondActionValue = ReferenceSingleton<MiscOmensHandler>.Instance.EntropyHoodOmenAction.Invoke(dice.GetDiceFaces(false)[i].SecondActionValue);
                        }
                    }
                     
                    dice.GetDiceFaces(false)[i].SecondBattleAction = secondBattleAction;
                }
            }
            return dice;
        }
    }
}
