/*
 * A companion battle effect that purifies one corrupted animal per activation, with a fire trail
 * flying from the owner to the target. Start-of-turn activation inserts the coroutine as the next
 * start-of-turn action and picks a random target from the shared active-animal list.
 * ActivateEffectWithSource instead enqueues it at the back of the queue, passing the source as a
 * fixed target, and also shows the owner's lock-on effect. Both paths switch the game state to the
 * action queue so the coroutine runs.
 */
using GalreNia;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AutoTurretEffect", menuName = "Data/Battle/Effects/AutoTurret Effect")]
    public class AutoTurretEffect : Effect
    {
        /// <summary>
        /// Shared list of the animals currently in battle; random targets come from it, and an
        /// empty list turns the activation into a no-op.
        /// </summary>
        [SerializeField] CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("VFX Animation")]
        [SerializeField] float vfxDelay;

        /// <summary>
        /// Maps time to the Lerp factor, where 0 is the owner's position and 1 is the target's.
        /// </summary>
        [SerializeField] AnimationCurve fireTrailAnimationCurve;

        [Header("Description")]
        [SerializeField] BattleActions.BattleAction battleAction;

        /// <summary>
        /// The start-of-turn phrase is followed directly by the action description with its first
        /// letter lowercased; no space is inserted between them.
        /// </summary>
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string atTheStartOfTheirTurnText = localizationManager.GetLocalizedAtTheStartOfItsTurn();
            string smartFormattedActionDescription = battleAction.GetActionDescription(amount);
            string effectDescription = atTheStartOfTheirTurnText + smartFormattedActionDescription.LowercaseFirst();
            return effectDescription + AppendedDescription();
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.InsertAsNextStartOfTurnAction(AutoTurretCoroutine(effectAmount, effectOwner, null));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
            return effectAmount;
        }

        public override int ActivateEffectWithSource(int effectAmount, GameObject effectOwner, GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(AutoTurretCoroutine(effectAmount, effectOwner, source));
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
            return effectAmount;
        }

        private System.Collections.IEnumerator AutoTurretCoroutine(int effectAmount, GameObject effectOwner, GameObject target)
        {
            List<GameObject> corruptedAnimalGameObjects = currentCorruptedAnimals.activeCorruptedAnimals;
            // Nothing happens, not even the sound or VFX, when no animals are active or the owner
            // is already defeated.
            if (corruptedAnimalGameObjects.Count > 0 && effectOwner.GetComponent<CorruptionStats>().IsDefeated() == false)
            {
                SpawnSecondVFX(GetVFXOwnerPosition(effectOwner));
                PlayEffectActivationSFX();
                CompanionEffects companionEffects = effectOwner.GetComponent<CompanionEffects>();
                GameObject gameObjectToPurify;
                if (target == null)
                {
                    gameObjectToPurify = corruptedAnimalGameObjects.PickRandom();
                }
                else
                {
                    gameObjectToPurify = target;
                    companionEffects.IsEffectActive(companionEffects.CompanionEffectsList.LockOnEffect, true);
                }
                CorruptionStats corruptionsStats = gameObjectToPurify.GetComponent<CorruptionStats>();
                companionEffects.IsEffectActive(this, true);

                // The 0.4 s pause lets the activation VFX play before the trail launches.
                yield return new WaitForSeconds(0.4f);
                if (IsVFXEnabled())
                {
                    GameObject trailVFX = GetVFX(GetVFXOwnerPosition(effectOwner));
                    Vector3 startPosition = trailVFX.transform.position;
                    Vector3 targetPosition = GetVFXOwnerPosition(corruptionsStats.gameObject);

                    SpawnThirdVFX(GetVFXOwnerPosition(effectOwner));
                    // Yielding on the started coroutine waits until the trail arrives; only then
                    // is the trail returned to the pool with a 3 s delay and the impact VFX
                    // spawned at the target.
                    yield return ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(CoroutineUtility.CurveRoutine(vfxDelay, fireTrailAnimationCurve, (t, v) =>
                    {
                        trailVFX.transform.position = Vector3.Lerp(startPosition, targetPosition, v);
                    }));
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(trailVFX, 3f);
                    SpawnThirdVFX(GetVFXOwnerPosition(corruptionsStats.gameObject));
                }

                // Purification happens whether or not VFX are enabled; the 0.6 s that follows
                // holds the queue before the next action.
                corruptionsStats.Purify(effectAmount);

                yield return new WaitForSeconds(0.6f);
            }
        }
    }
}
