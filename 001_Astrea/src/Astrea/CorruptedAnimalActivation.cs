/*
 * Drives one corrupted animal's dice during a battle turn: how many dice it gets, which are
 * rolled, and the coroutines for turn start, the basic and boost dice, and turn end. The Hatching
 * Chrysalis and Collapsed Sun effects switch the dice off throughout: no dice, nothing to roll and
 * no activations. Start-of-turn and end-of-turn effects still run under either effect.
 * InitializeCorruptedAnimalData must run before GetDiceHeightAdjustment, which reads that data.
 * Dice actions fire from inside the attack animation's callback, and the end-of-turn reset is
 * spread over single-frame waits.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    public class CorruptedAnimalActivation : UnitsDiceActivation
    {
        [Header("Effects")]
        [SerializeField] private CorruptedAnimalEffectsList corruptedAnimalEffectsList;

        [Header("Components")]
        [SerializeField] private CorruptedAnimalSpriteControl corruptedAnimalSpriteControl;
        [SerializeField] private CorruptedAnimalEffects corruptedAnimalEffects;
        [SerializeField] private CorruptionStats corruptionStats;
        [SerializeField] private UnitDialogue unitDialogue;

        /// <summary>
        /// Set only through InitializeCorruptedAnimalData and null until then.
        /// </summary>
        private CorruptedAnimalData corruptedAnimalData;

        public void InitializeCorruptedAnimalData(CorruptedAnimalData corruptedAnimalData)
        {
            this.corruptedAnimalData = corruptedAnimalData;
        }

        /// <summary>
        /// Lifts the dice only when both the misc-data switch and its height switch are on; for
        /// example a DiceHeightAdjustment of 0.5 gives (0, 0.5, 0), otherwise the offset is zero.
        /// </summary>
        protected override Vector3 GetDiceHeightAdjustment()
        {
            if (corruptedAnimalData.EnableUnitsMiscData && corruptedAnimalData.UnitsMiscData.EnableDiceHeightAdjustment)
            {
                return Vector3.up * corruptedAnimalData.UnitsMiscData.DiceHeightAdjustment;
            }  
            return Vector3.zero;
        }

        /// <summary>
        /// Zero dice while either Hatching Chrysalis or Collapsed Sun is active; otherwise one, or
        /// two when boosted.
        /// </summary>
        public override int GetDiceAmount()
        {
            if (!corruptedAnimalEffects.IsEffectActive(corruptedAnimalEffectsList.HatchingChrysalisEffect, true, true)
                && !corruptedAnimalEffects.IsEffectActive(corruptedAnimalEffectsList.CollapsedSunEffect, true, true))
            {
                if (!boosted)
                {
                    return 1;
                }
                else
                {
                    return 2;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns a new empty list under the same two effects, so GetEnemiesDiceInstances in
        /// CurrentCorruptedAnimals gets nothing from this animal; otherwise the base class decides.
        /// </summary>
        public override List<DiceInstance> GetDiceInstancesToRoll(bool ignoreDisabledActions = false)
        {
            List<DiceInstance> diceInstancesToRoll = new();

            if (corruptedAnimalEffects.IsEffectActive(corruptedAnimalEffectsList.HatchingChrysalisEffect, false, true)
                || corruptedAnimalEffects.IsEffectActive(corruptedAnimalEffectsList.CollapsedSunEffect, false, true)) return diceInstancesToRoll;

            return base.GetDiceInstancesToRoll(ignoreDisabledActions);
        }

        /// <summary>
        /// Stores the flag before touching the dice so StartTurnActivation can later see that the
        /// unit is hidden; the boost die is only updated when the basic die has spawned too.
        /// </summary>
        public void HideDiceFace(bool hideDiceFace)
        {
            this.hideDiceFace = hideDiceFace;

            if (BasicDiceSpawned)
            {
                basicDiceInstance.ToggleHideDiceFace(hideDiceFace);

                if (boosted && BoostDiceSpawned)
                {
                    boostDiceInstance.ToggleHideDiceFace(hideDiceFace);
                }
            }
        }

        public IEnumerator StartTurnActivation()
        {
            // && binds tighter than ||, so either effect alone is enough to run the start-of-turn
            // effects, even if the object is inactive or no basic die spawned.
            if (gameObject.activeInHierarchy && BasicDiceSpawned || CheckHasHatchingChrysalisEffect() || CheckHasCollapsedSunEffect())
            {
                if (hideDiceFace)
                {
                    // Fetches the reveal animation's length before unhiding; a result of zero or
                    // less falls back to 0.6 s in the wait below.
                    var hiddenActiveDecreaseDuration = corruptedAnimalEffects.IsHiddenActiveDecreaseAndLeaveHiddenAnimation();
                    HideDiceFace(false);                  
                    yield return new WaitForSeconds(hiddenActiveDecreaseDuration <= 0 ? 0.6f : hiddenActiveDecreaseDuration); // revealing unit from being hidden animation.
                }
                // Start-of-turn effects apply before their durations are decreased.
                corruptedAnimalEffects.OnStartTurnEffects();
                corruptedAnimalEffects.OnStartTurnDecreaseEffects();
            }
        }

        private bool CheckHasHatchingChrysalisEffect()
        {
            return corruptedAnimalEffects.IsEffectActive(corruptedAnimalEffectsList.HatchingChrysalisEffect, false, true);
        }

        private bool CheckHasCollapsedSunEffect()
        {
            return corruptedAnimalEffects.IsEffectActive(corruptedAnimalEffectsList.CollapsedSunEffect, false, true);
        }

        public IEnumerator BasicDiceActivation(AnimationType animationType = AnimationType.Attack)
        {
            // All must hold: active, corruption above zero, neither chrysalis nor collapsed sun,
            // basic die spawned, and not held by Freeze Enemy.
            if (gameObject.activeInHierarchy && corruptionStats.CurrentCorruption > 0
                && !corruptedAnimalEffects.IsEffectActive(corruptedAnimalEffectsList.HatchingChrysalisEffect, false, true)
                && !corruptedAnimalEffects.IsEffectActive(corruptedAnimalEffectsList.CollapsedSunEffect, false, true) && BasicDiceSpawned
                && !corruptedAnimalEffects.IsEffectActiveWithActivation(corruptedAnimalEffectsList.FreezeEnemyEffect, true, true))
            {
                // When the activation dialogue call returns true the unit waits 2.5 s, otherwise
                // only 0.1 s.
                if(unitDialogue.HasDialogueTypeShowDialogueBoxRandomDialogue(DialogueTypeEnum.ACTIVATION))
                {
                    yield return new WaitForSeconds(2.5f);
                }
                else
                {
                    yield return new WaitForSeconds(0.1f);
                }

                yield return ActivateDice(basicDiceInstance.ActionFace as DiceFace, animationType);              
                yield return new WaitForSeconds(0.1f);
            }          
        }
        
        public IEnumerator BoostDiceActivation(AnimationType animationType = AnimationType.Attack)
        {
            // Same gates as BasicDiceActivation except corruption, which is checked after the wait
            // below, and the animal must also be boosted.
            if (gameObject.activeInHierarchy
                && !corruptedAnimalEffects.IsEffectActive(corruptedAnimalEffectsList.HatchingChrysalisEffect, false, true)
                && !corruptedAnimalEffects.IsEffectActive(corruptedAnimalEffectsList.CollapsedSunEffect, false, true) && BoostDiceSpawned && boosted
                && !corruptedAnimalEffects.IsEffectActiveWithActivation(corruptedAnimalEffectsList.FreezeEnemyEffect, true, true))
            {
                if (unitDialogue.HasDialogueTypeShowDialogueBoxRandomDialogue(DialogueTypeEnum.ACTIVATION))
                {
                    yield return new WaitForSeconds(2.5f);
                }
                else
                {
                    yield return new WaitForSeconds(0.1f);
                }

                // Rechecked after the wait so an animal deactivated or brought to zero corruption
                // during it does not fire its boost die.
                if (gameObject.activeInHierarchy && corruptionStats.CurrentCorruption > 0)
                {
                    yield return ActivateDice(boostDiceInstance.ActionFace as DiceFace, animationType);
                    yield return new WaitForSeconds(0.1f);
                }               
            }
        }

        /// <summary>
        /// The dice effect runs from the callback handed to PlayAttackAnimation, so its timing
        /// follows the animation; this coroutine ends when the animation coroutine does.
        /// </summary>
        private IEnumerator ActivateDice(DiceFace rolledDiceFace, AnimationType animationType)
        {
            yield return StartCoroutine(corruptedAnimalSpriteControl.PlayAttackAnimation(animationType, () =>
            {
                ExecuteDiceEffect(rolledDiceFace);
            }));
        }

        /// <summary>
        /// The second action is only tried when the first has enemy logic, and is skipped without a
        /// log if it has none of its own; only the first action's missing logic is logged.
        /// </summary>
        private void ExecuteDiceEffect(DiceFace rolledDiceFace)
        {
            if (rolledDiceFace.BattleAction.EnableEnemyLogics)
            {
                rolledDiceFace.BattleAction.enemyActionLogic.ActivateAction(rolledDiceFace.BattleAction, rolledDiceFace.ModifiedActionValue, gameObject);

                if (rolledDiceFace.EnableSecondAction)
                {
                    if (rolledDiceFace.SecondBattleAction.EnableEnemyLogics)
                    {
                        rolledDiceFace.SecondBattleAction.enemyActionLogic.ActivateAction(rolledDiceFace.SecondBattleAction, rolledDiceFace.SecondModifiedActionValue, gameObject);
                    }
                }
            }
            else
            {
                Debug.Log("No enemyActionLogic on this battle action");
            }
        }

        public IEnumerator EndOfTurnActivation()
        {
            // Same precedence as in StartTurnActivation: either effect alone lets the end-of-turn
            // effects run.
            if (gameObject.activeInHierarchy && corruptionStats.CurrentCorruption > 0 && BasicDiceSpawned || CheckHasHatchingChrysalisEffect() || CheckHasCollapsedSunEffect())
            {
                // The 0.3 s pause happens only when OnEndTurnEffects reports that something ran.
                bool hasEndTurnEffect = corruptedAnimalEffects.OnEndTurnEffects();
                if (hasEndTurnEffect)
                {
                    yield return new WaitForSeconds(0.3f);
                }
            }
        }

        public IEnumerator EndOfTurnResetActivation()
        {
            // One frame passes before resetting and another before decreasing effects, so the dice
            // reset and the effect decrease land on separate frames.
            yield return InvokeAlternatives.WaitOneFrame();

            if (corruptionStats.CurrentCorruption > 0 && BasicDiceSpawned)
            {
                ResetDice(ref basicDice, basicDiceInstance);

                if (boosted && BoostDiceSpawned)
                {
                    ResetDice(ref boostDice, boostDiceInstance);
                }
                yield return InvokeAlternatives.WaitOneFrame();

                corruptedAnimalEffects.OnEndTurnDecreaseEffects();
            }
            else if(CheckHasHatchingChrysalisEffect() || CheckHasCollapsedSunEffect())
            {
                // Reached when the first branch fails but chrysalis or collapsed sun is active:
                // durations still tick down with no dice to reset; with neither effect, nothing
                // happens.
                yield return InvokeAlternatives.WaitOneFrame();
                corruptedAnimalEffects.OnEndTurnDecreaseEffects();
            }
        }    
    }
}
