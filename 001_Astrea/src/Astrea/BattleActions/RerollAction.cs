/*
 * Rerolls dice: the chosen ones, the whole hand, or dice passed in from outside. Whether it can be
 * cast depends on the unlocked hand dice and the roll-ready dice of companions and corrupted
 * animals, and for player dice also on no stunning aura being active. Cast fills diceList with the
 * hand when nothing was chosen and fires reroll omens. Five frames later it records reroll stats
 * and effects, and RollDice then prepares each die and passes the list to DiceRollingHandler. A
 * stunned player is limited to one die.
 */
using System.Collections.Generic;
using GalreNia;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "RerollAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/Reroll Action")]
    public class RerollAction : ChooseDiceAction
    {
        [Header("References")]
        [SerializeField] private GameObjectReference playerGameObjectReference;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private CurrentCompanions currentCompanions;
        


        #region BattleActionMethods
        
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            // Only dice in hand that are not locked count toward this total.
            int diceHandCount = ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmountNotLocked();
            List<GameObject> units = new List<GameObject>();
            units.AddRange(currentCompanions.ActiveCompanions);
            units.AddRange(currentCorruptedAnimals.activeCorruptedAnimals);

            int diceMonstersCount = 0;
            for (int i = 0; i < units.Count; i++)
            {
                diceMonstersCount = diceMonstersCount +
                                    units[i].GetComponent<UnitsDiceActivation>().GetDiceInstancesToRoll(true).Count;
            }
            
            // Thresholds depend on owner and origin. A non-player die fails only with an empty
            // hand and at most one unit die. A player die from the hand fails with at most one
            // hand die and no unit dice. A player unit die fails only when both counts are zero.
            // For example, hand 1 and units 0 fails from the hand but passes from a unit die.
            if(diceOwnerEnum != DiceOwnerEnum.PLAYER)
            {
                if (diceHandCount == 0 && diceMonstersCount <= 1)
                {
                    return false;
                }
            }
            else if(playerHand == true) //player dice hand
            {
                if(diceHandCount <= 1 && diceMonstersCount == 0)
                {
                    return false;
                }
            }
            else //player dice monsters
            {
                if (diceHandCount == 0 && diceMonstersCount == 0)
                {
                    return false;
                }
            }

            // Non-player owners skip the stunning aura check.
            if(diceOwnerEnum != DiceOwnerEnum.PLAYER)
            {
                return true;
            }

            bool isAnyStunnedAuraActive = false;
            
            // A single active corrupted animal with a stunning aura is enough to block a player
            // reroll.
            for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
            {
                if(currentCorruptedAnimals.activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().IsStunningAuraActive() == true)
                {
                    isAnyStunnedAuraActive = true;
                }
            }
            
            return !isAnyStunnedAuraActive;
        }

        public override bool CheckCondition(DiceInstance diceInstance)
        {
            // A die whose current battle action is locked cannot be selected.
            if(diceInstance.ActionFace.BattleAction.Locked == true) //action is locked
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// For a player-owned instance, a stunned player may select only one die; otherwise the
        /// face's modified value sets the count. Here IsPlayerStunnedEffect gets false, while
        /// ActionSelected passes true.
        /// </summary>
        public override int GetNonOverrideDiceToSelectAmount(ActionFace actionFace)
        {
            if(ReferenceSingleton<BattleHandler>.Instance.CurrentChooseDiceActionInstanceReference.Value.DiceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                if(playerGameObjectReference.value.GetComponent<PlayerEffects>().IsPlayerStunnedEffect(false) == true)
                {
                    return 1;
                }
            }
            return actionFace.ModifiedActionValue;
        }
        
        public override void ActionSelected(int amount)
        {
            // Applies the same stun cap to the amount passed to the base class. Variables are
            // reset after the base call returns.
            int newAmount = amount;
            if(ReferenceSingleton<BattleHandler>.Instance.CurrentChooseDiceActionInstanceReference.Value.DiceOwnerEnum == DiceOwnerEnum.PLAYER)
            {
                if(playerGameObjectReference.value.GetComponent<PlayerEffects>().IsPlayerStunnedEffect(true) == true)
                {
                    newAmount = 1;
                }
            }

            base.ActionSelected(newAmount);
            ResetVariables();
        }
        
        /// <summary>
        /// Clears any earlier selection before adding the given dice, so only these are rolled, as
        /// EXTERNALREROLL unless another type is given.
        /// </summary>
        public void ExternalCast(List<DiceInstance> diceInstances,  RollDiceActionType rollDiceActionType = RollDiceActionType.EXTERNALREROLL, GameObject source = null)
        {
            ResetVariables();
            diceList.AddRange(diceInstances);
            Cast(rollDiceActionType, source);
        }
        
        public override void Cast(GameObject source)
        {
            if(ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
            {
                // Player casts reduce the stun effect before rolling. The private overload called
                // elsewhere skips this.
                playerGameObjectReference.value.GetComponent<PlayerEffects>().IsPlayerStunnedEffectDecreaseEffect();
            }
            Cast(RollDiceActionType.REROLL, source);
        }
        
        private void Cast(RollDiceActionType rollDiceActionType, GameObject source, bool bottledAuroraReroll = false)
        {
            // A REROLL with nothing chosen takes every die in hand. Each die first records its
            // current position as its original one.
            if (rollDiceActionType == RollDiceActionType.REROLL && diceList.Count == 0)
            {
                List<DiceInstance> dicesInHand = ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices;
                for(int i = 0; i < dicesInHand.Count; i++)
                {
                    DiceInstance diceInHand = dicesInHand[i];
                    diceInHand.SetOriginalPositionAsCurrentPosition();
                    diceList.Add(diceInHand);
                }
            }
        
            if (rollDiceActionType == RollDiceActionType.REROLL || rollDiceActionType == RollDiceActionType.EXTERNALREROLL)
            {
                // Omens fire immediately for REROLL and EXTERNALREROLL, before the five-frame
                // delay.
                ReferenceSingleton<MiscOmensHandler>.Instance.ActivateRerollOmens(diceList);
            }            
            
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 5, () =>
            {
                PlayerDiceHandPositioningAnimationManager playerDiceHandAnimationHolder = ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance;

                // Only REROLL records run data, triggers reroll effects on the corrupted animals
                // (player source only) and on the player, and unhides the faces. These counts use
                // diceList.Count before RollDice drops any die.
                if (rollDiceActionType == RollDiceActionType.REROLL)
                {
                    AssetsReference assetsReference = ReferenceSingleton<AssetsReference>.Instance;
                
                    assetsReference.PlayerRunData.AddReroledDiceAmount(diceList.Count);
                    assetsReference.PlayerRunData.DiceInstanceRerolledListAndCheckAchievement(diceList);
                
                    if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
                    {
                        List<GameObject> corruptedAnimals = currentCorruptedAnimals.activeCorruptedAnimals;
                        for (int i = 0; i < corruptedAnimals.Count; i++)
                        {
                            corruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().OnRerollEffects(diceList.Count);
                        }
                    }

                    ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().OnRerollEffects(diceList.Count);


                    for (int i = 0; i < diceList.Count; ++i)
                    {
                        diceList[i].ToggleHideDiceFace(false);
                    }
                }
                
                RollDice(rollDiceActionType, bottledAuroraReroll);
                
            }, false);
        }

        public void RollDice(RollDiceActionType rollDiceActionType, bool bottledAuroraReroll)
        {
            // NONREROLL and REARM keep dice that are already Rolling or FinishedRolling; every
            // other type drops them.
            if (rollDiceActionType != RollDiceActionType.NONREROLL && rollDiceActionType != RollDiceActionType.REARM)
            {
                //remove dice in rolling states or rolled 
                diceList.RemoveAll(dieInstance =>
                    dieInstance.DiceState == DiceState.Rolling || dieInstance.DiceState == DiceState.FinishedRolling);
            }

            for (int i = 0; i < diceList.Count; i++)
            {
                // The four listed types use SetupDiceToRoll; any other type uses the repair setup.
                switch (rollDiceActionType)
                {
                    case RollDiceActionType.REROLL:
                    case RollDiceActionType.REARM:
                    case RollDiceActionType.EXTERNALREROLL:
                    case RollDiceActionType.NONREROLL:
                        diceList[i].SetupDiceToRoll();
                        break;
                    default:
                        diceList[i].SetupDiceRollRepairAction();
                        break;
                }
            }

            ReferenceSingleton<DiceRollingHandler>.Instance.RollDice(diceList, bottledAuroraReroll);
        }

        /// <summary>
        /// Resets the selection, then 0.1 seconds later rerolls the whole hand with
        /// bottledAuroraReroll set and no source. It enters through the private overload, so the
        /// player stun decrease is not applied.
        /// </summary>
        public void RerollHandOmenCast()
        {
            ResetVariables();
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.1f,
                () =>
                {
                    Cast(RollDiceActionType.REROLL, null, bottledAuroraReroll: true);
                });
        }
        #endregion
    }
}
