/*
 * Rewrites the player's hand, then purifies. Every die in hand whose first action, or enabled
 * second action, is a PurifyAction gets that slot replaced by purifyActionToChange, has its
 * modifier lock cleared and its face refreshed, with an optional VFX following the die. After the
 * hand pass, DealPurify casts secondPurifyAction and may activate an omen through
 * targetToPurifyLogic. That happens either at once or, when a delay is configured, from a
 * coroutine queued on the game state manager's actions queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ClarityWhirlwindAction", menuName = "Data/Battle/Battle Actions/Austra/ClarityWhirlwind Action")]
    public class ClarityWhirlwindAction : PurifyCounterBasedAction
    {
        [Header("Clarity Whirlwind Specifics")]
        [SerializeField] protected OmenLogic targetToPurifyLogic;

        [SerializeField] protected PurifyAction secondPurifyAction;

        [SerializeField] private PurifyAction purifyActionToChange;

        public PurifyAction SecondPurifyAction { get { return secondPurifyAction; } }

        /// <summary>
        /// Reads the hand holder singleton on every access, so the loop below always sees the
        /// current hand list.
        /// </summary>
        protected List<DiceInstance> playerDiceHand { get { return ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices; } }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            for (int i = 0; i < playerDiceHand.Count; i++)
            {
                bool changeDice = false;

                bool actionOne = false;
                bool actionTwo = false;

                DiceInstance diceInstance = playerDiceHand[i];

                if (diceInstance.ActionFace.BattleAction is PurifyAction)
                {
                    actionOne = true;
                    changeDice = true;
                }

                // The second slot only counts when it is enabled, so a disabled second
                // PurifyAction is left untouched.
                if (diceInstance.ActionFace.EnableSecondAction && diceInstance.ActionFace.SecondBattleAction is PurifyAction)
                {
                    changeDice = true;
                    actionTwo = true;
                }

                // A die with both slots matching goes through ChangeBothActions, which swaps both
                // slots and recomputes the value modifier once instead of twice.
                if (actionOne && actionTwo)
                {
                    ChangeBothActions(diceInstance);
                }
                else if (actionOne)
                {
                    ChangeFirstAction(diceInstance);
                }
                else if (actionTwo)
                {
                    ChangeSecondAction(diceInstance);
                }
                

                // Only dice that had a slot replaced get the follower VFX and a face refresh;
                // other dice are left as they were.
                if (changeDice)
                {
                    if (IsThirdVFXEnabled())
                    {
                        GameObject thirdVFX = GetThirdVFX();
                        thirdVFX.GetComponent<ParticleFollower>().Initialize(diceInstance);
                    }

                    diceInstance.UpdateDiceFace();
                }
            }

            if (IsVFXEnabled())
            {
                // With a delay, the coroutine is enqueued and the state switches to the actions
                // queue, so the purify lands vfxDelay seconds after the VFX and SFX start. Without
                // a delay, all three happen in the same frame.
                if (enableVFXDelay)
                {
                    ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(VFXAnimation(target, amount, source), false);
                    ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                }
                else
                {
                    PlaySFX();
                    SpawnVFX();
                    DealPurify(target, amount, source);
                }
            }
            else
            {
                // With VFX disabled, the purify still happens immediately with no effects.
                DealPurify(target, amount, source);
            }
        }

        void ChangeFirstAction(DiceInstance diceInstance)
        {
            diceInstance.ActionFace.BattleAction = purifyActionToChange;
            // The lock is cleared before UpdateActionValueModifier so the recalculation can apply
            // to the newly assigned action.
            diceInstance.ActionFace.SetActionModifierLock(false);
            diceInstance.UpdateActionValueModifier();
        }

        void ChangeSecondAction(DiceInstance diceInstance)
        {
            diceInstance.ActionFace.SecondBattleAction = purifyActionToChange;
            diceInstance.ActionFace.SetSecondActionModifierLock(false);
            diceInstance.UpdateActionValueModifier();
        }

        void ChangeBothActions(DiceInstance diceInstance)
        {
            diceInstance.ActionFace.BattleAction = purifyActionToChange;
            diceInstance.ActionFace.SetActionModifierLock(false);

            diceInstance.ActionFace.SecondBattleAction = purifyActionToChange;
            diceInstance.ActionFace.SetSecondActionModifierLock(false);

            diceInstance.UpdateActionValueModifier();
        }

        /// <summary>
        /// Ignores its flag and returns the run's RandomPurifyAmount, so DealPurify's omen depends
        /// on run data rather than on the dice changed.
        /// </summary>
        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return playerRunData.RandomPurifyAmount;
        }

        /// <summary>
        /// Order is VFX on each target, then the second purify, then the optional omen, then the
        /// auto-cast cancel check on the source. The amount is passed through unchanged as the
        /// multiplier for PurifyAmount.
        /// </summary>
        private void DealPurify(GameObject target, int purifyAmountMultiplier, GameObject source)
        {
            List<GameObject> targets = targetToPurifyLogic.GetTargets();

            for (int i = 0; i < targets.Count; i++)
            {
                SpawnSecondVFX(GetVFXOwnerPosition(targets[i]));
            }

            secondPurifyAction.CastTargetAmount(target, purifyAmountMultiplier, source);

            // When RandomPurifyAmount is 0 or less, the omen is skipped and only
            // secondPurifyAction is applied.
            if (PurifyCounter(false) > 0)
            {
                targetToPurifyLogic.ActivateOmen(purifyCorruptAction, PurifyAmount(purifyAmountMultiplier, false));
            }

            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }
        /// <summary>
        /// Queued coroutine form of the immediate path: VFX and SFX first, then the wait, then the
        /// same DealPurify call.
        /// </summary>
        private IEnumerator VFXAnimation(GameObject target, int normalPurifyAmount, GameObject source)
        {
            SpawnVFX();
            PlaySFX();

            yield return new WaitForSeconds(vfxDelay);

            DealPurify(target, normalPurifyAmount, source);
        }
    }
    
}
