/*
 * Rewrites the chosen dice so each shows actionToChange, with the cast amount as its value and any
 * second action removed, then sends them back to their positions. Casting is allowed only while
 * the active corrupted animals have at least one die to roll between them. An optional extra
 * action is started through its own omen before the dice are rewritten. The last die's return
 * animation tries to enter choose-action state, and the hand layout is refreshed once all dice are
 * handled.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ChangeDiceActionForOneTurnAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/ChangeDiceActionForOneTurn Action")]
    public class ChangeDiceActionForOneTurnAction : ChooseDiceAction
    {
        [Header("Action Specifics")]
        [SerializeField] private BattleAction actionToChange;
        [SerializeField] private bool notAffectedByDoom;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private bool enableExtraBattleAction;
        [SerializeField, ShowIf("enableExtraBattleAction")] private BattleAction extraBattleAction;
        [SerializeField, ShowIf("enableExtraBattleAction")] private int extraActionValue;
        [SerializeField, ShowIf("enableExtraBattleAction")] private OmenLogic extraBattleActionOmenLogic;
        [SerializeField] private bool selenicDomination;

        public BattleAction ActionToChange
        {
            get
            {
                return actionToChange;
            }
        }

        public bool NotAffectedByDoom
        {
            get
            {
                return notAffectedByDoom;
            }
        }
        
        public bool EnableExtraBattleAction
        {
            get
            {
                return enableExtraBattleAction;
            }
        }

        public BattleAction ExtraBattleAction
        {
            get
            {
                return extraBattleAction;
            }
        }

        public int ExtraActionValue
        {
            get
            {
                return extraActionValue;
            }
        }

        /// <summary>
        /// Sums the dice every active corrupted animal would roll. Two animals with 0 and 2 dice
        /// give 2 and allow the cast; all zeros block it.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            int diceMonstersCount = 0;
            for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
            {
                diceMonstersCount += currentCorruptedAnimals.activeCorruptedAnimals[i].GetComponent<UnitsDiceActivation>()
                    .GetDiceInstancesToRoll(true).Count;
            }

            if (diceMonstersCount == 0)
            {
                return false;
            }
            return true;
        }

        public override void CastAmount(int amount, GameObject source)
        {
            // The extra action is started before the dice loop, so its omen begins ahead of the
            // dice changes.
            if (enableExtraBattleAction == true)
            {
                //failsafe in case the action cant be created
                if(selenicDomination == true)
                {
                    // With selenicDomination, the extra action only runs if its own check, made as
                    // a player die not from the hand, passes. Otherwise interaction is locked
                    // here, as the loop does when the extra action is disabled.
                    if(extraBattleAction.CheckConditionToBeCasted(false, DiceOwnerEnum.PLAYER) == true)
                    {
                        extraBattleActionOmenLogic.ActivateOmen(extraBattleAction, extraActionValue, null, source, CorruptionPurifyModifierEnum.NONE, false);
                    }
                    else
                    {
                        ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();
                    }
                }
                else
                {
                    extraBattleActionOmenLogic.ActivateOmen(extraBattleAction, extraActionValue, null, source, CorruptionPurifyModifierEnum.NONE, false);
                }
            }

            bool areVFXenabled = IsVFXEnabled();

            for (int i = 0; i < diceList.Count; i++)
            {
                DiceInstance diceInstance = diceList[i];
                // Both the current and the New copies of action and value are overwritten, so
                // every face field shows actionToChange with the cast amount.
                diceInstance.ActionFace.BattleAction = actionToChange;
                diceInstance.ActionFace.NewBattleAction = actionToChange;

                diceInstance.ActionFace.ActionValue = amount;
                diceInstance.ActionFace.NewActionValue = amount;

                // Clearing the second action leaves the die with actionToChange as its only
                // action.
                diceInstance.ActionFace.EnableSecondAction = false;
                diceInstance.ActionFace.SecondBattleAction = null;
                diceInstance.ActionFace.SecondActionValue = 0;

                // When doom does not apply, the CORRUPT value modifier is removed and the modifier
                // lock is set. Otherwise the owner's UnitEffects recompute the modifier against
                // the new value.
                if (notAffectedByDoom == true)
                {
                    diceInstance.ActionFace.RemoveActionValueModifier(BattleActionInteractionEnum.CORRUPT);
                    diceInstance.ActionFace.SetActionModifierLock(true);
                }
                else
                {
                    diceInstance.ActionOwner.GetComponent<UnitEffects>().UpdateActionValueModifier();
                }
                
                diceInstance.UpdateDiceFace(true);
                
                // Only the final die's return animation gets the callback that tries to enter
                // choose-action state, so control comes back once, after the last die is home. For
                // example, with 3 dice only i == 2 gets it. Interaction is locked here only when
                // no extra action was started.
                if (i == diceList.Count - 1)
                {
                    if (enableExtraBattleAction == false)
                    {
                        ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();
                    }
                    diceInstance.GoBackToOriginalPositionAnimation(false, () =>
                    {
                        ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.NoFrame);
                    });
                }
                else
                {
                    diceInstance.GoBackToOriginalPositionAnimation(false, null);
                }
                
                if(areVFXenabled == true)
                {
                    // Each die gets its own VFX, attached by a ParticleFollower.
                    GetVFX(4f).GetComponent<ParticleFollower>().Initialize(diceInstance);
                }


            }


            // Sound plays once per cast, not once per die.
            if (areVFXenabled == true)
            {
                PlaySFX();
            }

            ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.UpdateDiceInHandPosition(null);
        }
    }
}
