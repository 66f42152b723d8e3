/*
 * Lightning action that strikes randomly chosen units from a given list a set number of times,
 * corrupting or purifying each target depending on the corrupt flag. The four public entry points
 * activate a critical omen, queue the DefaultCast coroutine (wrapped in a start delay when
 * requested) on the game state's action queue and switch the state to process it. DefaultCast
 * picks a target for each strike and may redirect it to a unit with an electrostatic field. It
 * also spawns VFX and SFX, waits between strikes, drops defeated units and may stop early. It then
 * deactivates the omen and runs the completion callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalreNia;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    public class RandomLightningAction : LightningAction
    {
        [field: Header("Action Specifics")]
        [SerializeField] private bool corrupt;
        public bool Corrupt => corrupt;
        [SerializeField, ShowIf("corrupt")] private CorruptAction corruptAction;
        [SerializeField, HideIf("corrupt")] private PurifyAction purifyAction;
        /// <summary>
        /// Enables the meteor shield wait, the sky piercer trigger and, on the early VFX path, the
        /// choice between first and second VFX by source side.
        /// </summary>
        [SerializeField] private bool meteorRain;
        [SerializeField, ShowIf("meteorRain")] private GameObjectReference playerGameObjectReference;
        /// <summary>
        /// When true, player-side casts are not redirected to units with an electrostatic field.
        /// </summary>
        [SerializeField] private bool ignoreElectrostaticField;

        [Header("Units")]
        [SerializeField, HideIf("corrupt")] protected CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("VFX")]
        [SerializeField] private bool spawnVFXAndDelayBetweenPurifyCorruptEarly;
        
        [Header("SFX")]
        [SerializeField] private bool playSFXEvenWithoutVFXEnabled;
        /// <summary>
        /// Checked only on the early corrupt VFX path.
        /// </summary>
        [SerializeField] private bool enableDelayToSFX;
        [SerializeField, ShowIf("enableDelayToSFX")] private float delayToSFX;

        /// <summary>
        /// Uses CorruptPurifyAmountWithModifier per strike, while the CastVariableAndTimesAmount
        /// methods take the amount from the caller.
        /// </summary>
        public void CastVariableTimes(int timesAmount, List<GameObject> units, GameObject source, Action afterLightningAction = null, Action rightAfterLastLightningAction = null)
        {
            // The omen is activated when the cast is queued and deactivated only at the end of
            // DefaultCast.
            ActivateSafeCriticalOmen(source);
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(DefaultCast(timesAmount, CorruptPurifyAmountWithModifier, units, source, afterLightningAction, rightAfterLastLightningAction));
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }

        public void CastVariableTimesWithDelayToStart(int timesAmount, List<GameObject> units, GameObject source, float delayToStartCorruptedLightningAction, Action afterLightningAction = null, Action rightAfterLastLightningAction = null, Action beforeDelayAction = null)
        {
            ActivateSafeCriticalOmen(source);
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(DefaultCastWithDelayToStart(timesAmount, CorruptPurifyAmountWithModifier, units, source, delayToStartCorruptedLightningAction, afterLightningAction, rightAfterLastLightningAction, beforeDelayAction));
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }

        public void CastVariableAndTimesAmount(int timesAmount, int purifyCorruptAmount, List<GameObject> units, GameObject source, Action afterLightningAction = null, Action rightAfterLastLightningAction = null)
        {
            ActivateSafeCriticalOmen(source);
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(DefaultCast(timesAmount, purifyCorruptAmount, units, source, afterLightningAction, rightAfterLastLightningAction));
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }

        public void CastVariableAndTimesAmountWithActionAndDelayToStart(int timesAmount, int purifyCorruptAmount, List<GameObject> units, GameObject source, float delayToStartCorruptedLightningAction, Action afterLightningAction = null, Action rightAfterLastLightningAction = null, Action beforeDelayAction = null)
        {
            ActivateSafeCriticalOmen(source);
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(DefaultCastWithDelayToStart(timesAmount, purifyCorruptAmount, units, source, delayToStartCorruptedLightningAction, afterLightningAction, rightAfterLastLightningAction, beforeDelayAction));
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }

        protected IEnumerator DefaultCast(int timesAmount, int purifyCorruptAmount, List<GameObject> units, GameObject source, Action afterLightningAction = null, Action rightAfterLastLightningAction = null)
        {
            // For player-side meteor rain with austra set, a successful meteor shield activation
            // adds a 1.5 second pause before the strikes.
            if (austra && meteorRain && ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayerOrCompanions(source) && ReferenceSingleton<AustraOmensHandler>.Instance.PlayerHaveActivateMeteorShieldOmenAndActivateIt())
            {
                yield return new WaitForSeconds(1.5f);
            }
            
            // Waits one frame before the auto-cancel check and the field scan.
            yield return InvokeAlternatives.WaitOneFrame();
            
            CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            
            bool isAnyTargetWithElectrostaticField = false;
            GameObject unitWithElectrostaticField = null;
            // Only player or companion casts are redirected; the first unit in list order with a
            // field becomes the redirect target.
            if (ignoreElectrostaticField == false && ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayerOrCompanions(source))
            {
                unitWithElectrostaticField = CheckTargetWithElectrostaticField(units, source);
                if (unitWithElectrostaticField)
                {
                    isAnyTargetWithElectrostaticField = true;
                }
            }
            
            for (int i = 0; i < timesAmount; i++)
            {
                // A fresh random pick each strike, possibly overridden below; the same unit can be
                // hit repeatedly.
                GameObject target = units.PickRandom();
                if (corrupt)
                {
                    // In corrupt mode the unit found at the start receives every strike with no
                    // recheck.
                    if (isAnyTargetWithElectrostaticField && unitWithElectrostaticField)
                    {
                        target = unitWithElectrostaticField;
                    }

                    if (meteorRain && ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayerOrCompanions(source))
                    {
                        playerGameObjectReference.value.GetComponent<PlayerEffects>().IsPlayerSkyPiercerActivateIt();
                    }

                    // Early path: effects, SFX and the wait come before the corrupt action; with
                    // meteor rain, player-side sources use the first VFX and other sources the
                    // second.
                    if (spawnVFXAndDelayBetweenPurifyCorruptEarly && IsVFXEnabled())
                    {
                        if (meteorRain)
                        {
                            if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayerOrCompanions(source))
                            {
                                SpawnVFX(GetVFXOwnerPosition(target), 3);
                            }
                            else
                            {
                                SpawnSecondVFX(GetVFXOwnerPosition(target), 3);
                            }
                        }
                        else
                        {
                            SpawnVFX(GetVFXOwnerPosition(target), 3);
                        }
                        
                        if (enableDelayToSFX)
                        {
                            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, delayToSFX, () =>
                            {
                                PlaySFX();
                            });
                        }
                        else
                        {
                            PlaySFX();
                        }

                        // On this path the last-strike callback runs before the final corrupt
                        // action is applied.
                        if(i == timesAmount - 1) 
                            rightAfterLastLightningAction?.Invoke();
                        yield return new WaitForSeconds(DelayBetweenCorruptPurify);
                    }
                    else if(playSFXEvenWithoutVFXEnabled)
                    {
                        PlaySFX();
                    }
                    
                    corruptAction.CastTargetAmountXTime(target, purifyCorruptAmount, source);
                }
                else
                {
                    // In purify mode the first strike uses the unit found at the start, and later
                    // strikes rescan. Example with 3 strikes, where unit A loses its field after
                    // strike 1: strike 1 hits A, strike 2 finds no field and keeps its random
                    // pick, and strike 3 no longer rescans.
                    if (isAnyTargetWithElectrostaticField)
                    {
                        if (i > 0)
                        {
                            unitWithElectrostaticField = CheckTargetWithElectrostaticField(units, source);
                            if (unitWithElectrostaticField)
                            {
                                target = unitWithElectrostaticField;
                            }
                            else
                            {
                                isAnyTargetWithElectrostaticField = false;
                            }
                        }
                        else
                        {
                            target = unitWithElectrostaticField;
                        }
                    }
                    purifyAction.CastTargetAmountXTime(target, purifyCorruptAmount, source);
                }

                // With the early flag, effects and the wait run here only when VFX is disabled; in
                // purify mode with VFX enabled, no effect spawns and no wait occurs.
                if (spawnVFXAndDelayBetweenPurifyCorruptEarly)
                {
                    if (IsVFXEnabled() == false)
                    {
                        PlaySFX();
                        SpawnVFX(GetVFXOwnerPosition(target), 3);
                        if(i == timesAmount - 1) 
                            rightAfterLastLightningAction?.Invoke();
                        yield return new WaitForSeconds(DelayBetweenCorruptPurify);
                    }
                }
                else
                {
                    // Default path: SpawnVFX runs regardless of the VFX setting, but SFX plays
                    // only when VFX is on or playSFXEvenWithoutVFXEnabled is set.
                    SpawnVFX(GetVFXOwnerPosition(target), 3);
                    if (IsVFXEnabled() || playSFXEvenWithoutVFXEnabled)
                    {
                        PlaySFX();
                    }

                    if(i == timesAmount - 1) 
                        rightAfterLastLightningAction?.Invoke();
                    yield return new WaitForSeconds(DelayBetweenCorruptPurify);
                }

                // Purify casts end once the shared corrupted animal list is empty, even with
                // strikes left.
                if (corrupt == false && currentCorruptedAnimals.activeCorruptedAnimals.Count == 0)
                {
                    break;
                }

                // Defeated targets leave the local list so later picks skip them. Example: with 5
                // strikes on A and B, A is defeated on strike 1 and B on strike 3, so the cast
                // ends after strike 3.
                if (IsTargetDefeated(target))
                {
                    units.Remove(target);
                    if (units.Count == 0)
                    {
                        break;
                    }
                }
            }
            // Runs whether the loop finished or broke early.
            DeactivateSafeCriticalOmen();
            afterLightningAction?.Invoke();
            ReferenceSingleton<MiscOmensHandler>.Instance.ResetWickedsCardOmenAction?.Invoke(source);
        }

        /// <summary>
        /// beforeDelayAction runs at once; after the delay, DefaultCast runs through the coroutine
        /// handler, and this coroutine waits for it to finish.
        /// </summary>
        protected IEnumerator DefaultCastWithDelayToStart(int timesAmount, int purifyCorruptAmount, List<GameObject> units, GameObject source, float delayToStartCorruptedLightningAction, Action afterLightningAction = null, Action rightAfterLastLightningAction = null, Action beforeDelayAction = null)
        {
            beforeDelayAction?.Invoke();
            yield return new WaitForSeconds(delayToStartCorruptedLightningAction);
            yield return ReferenceSingleton<CoroutineHandler>.Instance.Run(DefaultCast(timesAmount, purifyCorruptAmount, units, source, afterLightningAction, rightAfterLastLightningAction));
        }

        private bool IsTargetDefeated(GameObject target)
        {
            return target.GetComponent<CorruptionStats>().IsDefeated();
        }
        
        /// <summary>
        /// Returns the first unit in list order whose effects report an electrostatic field, or
        /// null.
        /// </summary>
        private GameObject CheckTargetWithElectrostaticField(List<GameObject> units, GameObject source)
        {
            for (int i = 0; i < units.Count; i++)
            {
                if (units[i].GetComponent<UnitEffects>().IsElectrostaticField())
                {
                    return units[i];
                }
            }

            return null;
        }
    }
}
