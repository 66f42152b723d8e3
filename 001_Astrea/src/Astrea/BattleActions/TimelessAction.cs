/*
 * Dice-choosing action that flags the chosen dice, or every die in hand when none were chosen, as
 * undiscardable, animates them back, spawns VFX and then fires secondAction through
 * secondOmenLogic before ending. Chosen dice return to the dice tray; dice taken from a hand with
 * no choice are passed false instead.
 */
using Astrea.BattleActions;
using Febucci.UI.Core;
using Steamworks;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "TimelessAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/Timeless Action")]
    public class TimelessAction : ChooseDiceAction
    {
        [SerializeField] BattleAction secondAction;
        [SerializeField] int secondActionValue;
        [SerializeField] OmenLogic secondOmenLogic;

        public BattleAction SecondAction => secondAction;
        public int SecondActionValue => secondActionValue;


        /// <summary>
        /// From the player's hand the action's own die also counts, so at least two dice and two
        /// non-must-use dice are needed; otherwise one non-must-use die in hand is enough.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            if (playerHand)
            {
                return ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount() > 1 && ReferenceSingleton<PlayerDiceHandHolder>.Instance.IsAtLeastTwoNonMustUseDice();
            }

            return ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount() > 0 && ReferenceSingleton<PlayerDiceHandHolder>.Instance.IsAnyNonMustUseDice();
        }

        /// <summary>
        /// A die can be chosen only if its action face's base data has no mandatory interaction.
        /// </summary>
        public override bool CheckCondition(DiceInstance diceInstance)
        {
            return !diceInstance.ActionFace.BattleAction.BaseBattleActionData.HasMandatoryBattleActionInteractionEnum();
        }

        public override void Cast(GameObject source)
        {
            // With nothing chosen, every die currently in hand is taken and not sent back to the
            // tray; chosen dice are sent back.
            if (diceList.Count == 0)
            {
                for (int i = 0; i < ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount(); i++)
                {
                    diceList.Add(ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInstanceFromHand(i));
                }

                DefaultCast(false, source);
            }
            else
            {
                DefaultCast(true, source);
            }
        }

        protected virtual void DefaultCast(bool goBackToDiceTray, GameObject source)
        {
            for (int i = 0; i < diceList.Count; i++)
            {
                DiceInstance diceInstance = diceList[i];
                diceInstance.SetDisableDiscard(true);

                if (IsVFXEnabled())
                {
                    // Each die gets its own particle effect that follows it.
                    GetVFX(4f).GetComponent<ParticleFollower>().Initialize(diceInstance);
                }

                SetDiceInstanceGoBackToOriginalPositionAnimation(goBackToDiceTray, i, diceInstance);
            }

            SpawnSecondVFXOnPlayerPosition();

            if (IsVFXEnabled())
            {
                PlaySFX();
            }

            // Fired after all dice are flagged and animated, with a fixed value independent of how
            // many dice were affected.
            secondOmenLogic.ActivateOmen(secondAction, secondActionValue, null, source);

            EndAction(goBackToDiceTray);

            ResetVariables();
        }
    }
}
