/*
 * Replaces every purify action on a die, primary or enabled secondary, with a configured action
 * set to a fixed value. It describes itself with that action's name and value. The die is edited
 * in place and returned.
 */
using UnityEngine;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OptimizeEffect", menuName = "Data/Battle/Effects/Hevelius/Optimize Effect")]
    public class OptimizeEffect : Effect
    {
        [Header("Corrupt Action")]
        [SerializeField] private BattleAction battleActionToChange;
        /// <summary>
        /// Value given to each replaced action, whatever the purify value was. Example: a purify 4
        /// face with this set to 2 becomes the configured action with value 2.
        /// </summary>
        [SerializeField] int amountToChange;

        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            return base.GetEffectDescriptionWithAmountReplacedWithX(localizedDescription, battleActionToChange.GetActionName(), amountToChange, GetNumberToReplaceWithX());
        }

        /// <summary>
        /// Arguments are action name, fixed value, then amount, in that order for the localized
        /// text.
        /// </summary>
        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return UnityEngine.Localization.SmartFormat.Smart.Format(GetLocalizedDescription(), battleActionToChange.GetActionName(), amountToChange, amount);
        }

        public Dice TurnPurifiesIntoNewAction(Dice dice)
        {
            for (int i = 0; i < dice.GetDiceFaces(false).Length; i++)
            {
                DiceFace diceFace = dice.GetDiceFaces(false)[i];
                if (diceFace.BattleAction is PurifyAction)
                {
                    diceFace.BattleAction = battleActionToChange;
                    diceFace.ActionValue = amountToChange;
                }
                // Primary and secondary slots are checked separately, so a face with purify in
                // both has both replaced.
                if (dice.GetDiceFaces(false)[i].EnableSecondAction && diceFace.SecondBattleAction is PurifyAction)
                {
                    diceFace.SecondBattleAction = battleActionToChange;
                    diceFace.SecondActionValue = amountToChange;
                }
                // Writing the face back keeps the edit whether DiceFace is a class or a struct.
                dice.GetDiceFaces(false)[i] = diceFace;
            }
            return dice;
        }
    }
}
