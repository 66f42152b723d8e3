/*
 * A sentinel effect that flips its owner between a purified and a corrupted phase, tracked by
 * stateOne (true means purified). In battle, Initialize starts in the purified phase. A
 * player-sourced corrupt of at least corruptAmountToChange in the purified phase, or a
 * player-sourced purify of at least purifyAmountToChange in the corrupted phase, calls
 * ChangeSentinelState. That call enqueues a coroutine on the actions queue, guarded by
 * changingSentinelState. The coroutine swaps the owner's dice to the other CompanionData at the
 * same level, plays the transition animation, swaps the icon, rearms old dice and then flips
 * stateOne.
 */
using Astrea.BattleActions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MultiphaseEffect",
        menuName = "Data/Battle/Effects/Sentinel/MultiphaseEffect")]
    public class MultiphaseEffect : Effect
    {
        [Header("State Changer")]
        [SerializeField]
        private int purifyAmountToChange = 3;

        [SerializeField]
        private int corruptAmountToChange = 2;
        
        [SerializeField]
        private CompanionData stateOneCompanionData;
        [SerializeField]
        private CompanionData stateTwoCompanionData;

        [SerializeField]
        private CompanionsListsList companionsListsList;

        [SerializeField]
        private Sprite purifiedPhaseIcon;
        
        [SerializeField] 
        private Sprite corruptedPhaseIcon;

        /// <summary>
        /// These two flags are held on this effect object, not on the owner, and are not saved with
        /// the asset.
        /// </summary>
        [System.NonSerialized]
        private bool stateOne;
        [System.NonSerialized]
        private bool changingSentinelState;

        public void SetStateOneCompanionAnimalData(CompanionData stateOneCompanionData)
        {
            this.stateOneCompanionData = stateOneCompanionData;  
        }

        public void SetStateTwoCompanionAnimalData(CompanionData stateTwoCompanionData)
        {
            this.stateTwoCompanionData = stateTwoCompanionData;
        }

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string desc = GetLocalizedDescription();
            // The phase label follows stateOne. The format arguments are in the order phase,
            // corrupt threshold, purify threshold, so the localized text must use that order.
            string phase = localizationManager.GetLocalizedString(stateOne ? "PurifiedPhase" : "CorruptedPhase");
            return Smart.Format(desc, phase, corruptAmountToChange,
                purifyAmountToChange);


        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
            // In the main menu, the phase comes from the companion ID. Any other ID leaves
            // stateOne as it was, and the guard flag is not reset on this path.
            if (GameScenesUtils.IsMainMenu())
            {
                if (effectOwner.TryGetComponent(out CompanionInitializer companionInitializer))
                {
                    string id = companionInitializer.CompanionData.CompanionID;
                    if (id == "MultiphaseGear")
                    {
                        stateOne = true;
                        unitEffects.IsEffectActiveGetEffectInstance(this).SetImage(purifiedPhaseIcon);

                    }
                    else if (id == "MultiphaseGearTwo")
                    {
                        stateOne = false;
                        unitEffects.IsEffectActiveGetEffectInstance(this).SetImage(corruptedPhaseIcon);

                    }
                }
            }
            else
            {
                 // Every battle start resets to the purified phase and clears the guard, so a
                 // change left pending from an earlier battle does not block new ones.
                 changingSentinelState = false;
                 stateOne = true;
            }
           
        }

        public override void InitializeCompendium(int effectAmount, GameObject effectOwner)
        {
            // The compendium view reuses Initialize with a null source.
            Initialize(effectAmount, effectOwner, null);
        }

        public override int ActivateEffectWithPurifyAmountAndSource(int effectAmount ,GameObject effectOwner,
            int purifyAmount, GameObject source)
        {
            // Only acts in the corrupted phase and only for player sources. With the default
            // threshold of 3, purifying 2 does nothing and purifying 3 starts the change. The
            // amount is returned unchanged, so this effect is not consumed.
            if (!stateOne && ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source) &&
                 purifyAmount >= purifyAmountToChange)
            {
                ChangeSentinelState(effectOwner);
            }
            return effectAmount;
        }

        public override int ActivateEffectWithCorruptAmountAndSource(int effectAmount, GameObject effectOwner, 
            int corruptAmount, GameObject source)
        {
            // Mirror of the purify case for the purified phase. With the default threshold of 2, a
            // corrupt of 2 or more from the player starts the change.
            if (stateOne  && ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source) &&
                corruptAmount >= corruptAmountToChange)
            {
                ChangeSentinelState(effectOwner);
            }

            return effectAmount;
        }

        private void ChangeSentinelState(GameObject effectOwner)
        {
            // Several qualifying hits can land before the queued coroutine flips stateOne; this
            // guard keeps only the first from enqueuing a change.
            if (changingSentinelState)
            {
                return;
            }
            
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
            changingSentinelState = true;
            
            // The coroutine is queued to run after the current action, then the game state is
            // switched to the actions queue so it gets processed.
            gameStateManager.ActionsQueueState.EnqueueAfterAction(ChangeSentinelState(effectOwner,unitEffects));
            gameStateManager.SetActionsQueueState();
        }

        private IEnumerator ChangeSentinelState(GameObject effectOwner,UnitEffects unitEffects)
        {
            yield return InvokeAlternatives.WaitForFrames(3);

            // If the owner is inactive, the coroutine ends without flipping stateOne or clearing
            // changingSentinelState, so later triggers on this object stop at the guard until
            // Initialize runs again.
            if (effectOwner.activeInHierarchy)
            {
                CompanionAbility companionAbility = effectOwner.GetComponent<CompanionAbility>();
                CompanionInitializer companionInitializer = effectOwner.GetComponent<CompanionInitializer>();
                Dice newCompanionBattleDice = null;
                
                SpriteControl spriteControl = effectOwner.GetComponent<SpriteControl>();

                // Both dice sets are read at the companion's current level index, so both
                // CompanionData assets need a CompanionLevels entry at that index.
                CompanionDice purifiedDice =
                    stateOneCompanionData.CompanionLevels[companionInitializer.CompanionLevel].CompanionDice;
                CompanionDice corruptedDice =
                    stateTwoCompanionData.CompanionLevels[companionInitializer.CompanionLevel].CompanionDice;

                // In the purified phase it moves to the corrupted dice, plays Skill, then loops
                // Idle2. The icon swap happens in the animation callback, so it may land after
                // stateOne has already been flipped below.
                if (stateOne)
                {
                    newCompanionBattleDice = corruptedDice;
                    unitEffects.IsEffectActive(this);
                    spriteControl.PlayAnimationForced(AnimationType.Skill, AnimationChangeType.
                        StayInTheNewAnimationNotLooping, () =>
                        {
                            spriteControl.PlayAnimationForced(AnimationType.Idle2, AnimationChangeType.
                                StayInTheNewAnimationLooping);
                            unitEffects.IsEffectActiveGetEffectInstance(this).SetImage(corruptedPhaseIcon);
                            unitEffects.IsEffectActive(this);
                        });
                    
                    // Only the move into the corrupted phase reports the second companion as
                    // discovered, and only while it is still undiscovered.
                    if (stateTwoCompanionData.CompendiumItemState == CompendiumItemState.Undiscovered)
                    {
                        List<CompanionData> companionDatas = new List<CompanionData>();
                        companionDatas.Add(stateTwoCompanionData);
                        companionsListsList.SentinelsDiscovered(companionDatas);
                    }
                }
                else
                {
                    newCompanionBattleDice = purifiedDice;
                    unitEffects.IsEffectActive(this);
                    spriteControl.PlayAnimationForced(AnimationType.Skill2, AnimationChangeType.
                        StayInTheNewAnimationNotLooping, () =>
                        {
                          spriteControl.PlayAnimationForced(AnimationType.Idle, AnimationChangeType.
                              StayInTheNewAnimationLooping);
                          unitEffects.IsEffectActiveGetEffectInstance(this).SetImage(purifiedPhaseIcon);
                          unitEffects.IsEffectActive(this);
                        });
                }

                
                // The old instances are captured before the dice are reinitialized. Any still
                // rolling are dropped, and the rest are rerolled as REARM so they take values from
                // the new dice.
                List<DiceInstance> oldInstances = companionAbility.GetDiceInstancesToRoll(false);
                companionAbility.InitializeWithoutStoreDiceWithoutResettingEmpowerAndHideDiceface(newCompanionBattleDice);
                companionAbility.UpdateActionValueModifier();
                companionAbility.UpdateDiceInstances();
                oldInstances.RemoveAll(item => item.DiceState == DiceState.Rolling);

                if (oldInstances.Count > 0)
                {
                    ReferenceSingleton<AssetsReference>.Instance.RerollAction.ExternalCast(oldInstances,
                        RollDiceActionType.REARM);
                }

                // The flip happens only after the swap. The second wait keeps the guard set a few
                // frames longer before new triggers are accepted.
                stateOne = !stateOne;
                yield return InvokeAlternatives.WaitForFrames(3);
                changingSentinelState = false;
            }
        }
    }
}
