/*
 * Reinitializes the caster from astreaOneCorruptedAnimalData: it swaps the sprite data, rebuilds
 * the effects and resets the corruption limits from that data and the difficulty level. Cast
 * always enqueues AstreaReturnCoroutine as an Astrea ball action and switches to the actions queue
 * state, so every change happens later, in timed steps. The effects restored after the reset come
 * from a snapshot that PopulateAstreaReturnPreviewEffects must store for the same game object
 * beforehand. Snapshots live in a runtime list keyed by game object, with at most one per object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GalreNia;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "AstreaReturnAction", menuName = "Data/Battle/Battle Actions/Enemy/AstreaReturn Action")]
    public class SolarRebirthAction : BattleAction
    {
        [Header("Solar Rebirth")]
        [SerializeField] private OmniSoulEffect omniSoulEffect;
        [SerializeField] private CorruptedAnimalData astreaOneCorruptedAnimalData;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("Astrea Level")]
        [SerializeField] private DifficultyLevel astreaLevel;

        /// <summary>
        /// Raises the starting minimum for the highest enemy-modifying difficulty index by the
        /// difficulty percentage, rounding the increase up: 30 with 0.25 gives 30 + ceil(7.5) = 38.
        /// </summary>
        public int GetAstreaOneStartingMaxCorruption()
        {
            int modifyEnemiesLevel = astreaLevel.GetDifficultyLevelModifyEnemiesHighestIndex();
            int maxCorruption = astreaOneCorruptedAnimalData.GetStartingCorruption(modifyEnemiesLevel, -1).minValue;
            float percentage = astreaLevel.GetDifficultyLevelIncreaseMaxCorruptionPercentage();
            return maxCorruption + Mathf.CeilToInt(maxCorruption * percentage);
        }
        /// <summary>
        /// Pairs a copied effect array with the game object it was taken from.
        /// </summary>
        public class AstreaReturnPreviewEffects
        {
            public StartingEffect[] previousEffects;
            public GameObject astreaGameObject;

            public AstreaReturnPreviewEffects(StartingEffect[] previousEffects, GameObject astreaGameObject)
            {
                this.previousEffects = previousEffects;
                this.astreaGameObject = astreaGameObject;
            }
        }

        [Header("Animation")]
        [SerializeField] private float delayToSpawnVFXAndPlayAttackAnimation = 0.2f;

        /// <summary>
        /// Runtime only: NonSerialized keeps the snapshots out of the asset's saved data. One list
        /// serves every caster, which is why entries are matched by game object.
        /// </summary>
        [NonSerialized] private List<AstreaReturnPreviewEffects> astreaReturnPreviewEffectsList = new List<AstreaReturnPreviewEffects>();

        /// <summary>
        /// Replacing the data changes the computed max corruption, and it also affects any queued
        /// coroutine that has not yet read this field.
        /// </summary>
        public void SetAstreaOneCorruptedAnimalData(CorruptedAnimalData astreaOneCorruptedAnimalData)
        {
            this.astreaOneCorruptedAnimalData = astreaOneCorruptedAnimalData;
        }

        public override void Cast(GameObject source)
        {
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAstreaBallAction(AstreaReturnCoroutine(source));
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
        }

        private IEnumerator AstreaReturnCoroutine(GameObject source)
        {
            // VFX and the attack animation wait for this delay; the effects change 0.2 seconds
            // after them.
            yield return new WaitForSeconds(delayToSpawnVFXAndPlayAttackAnimation);
            SpawnVFX(GetVFXOwnerPosition(source), 4f);

            CorruptedAnimalSpriteControl corruptedAnimalSpriteControl = source.GetComponent<CorruptedAnimalSpriteControl>();

            corruptedAnimalSpriteControl.SetCorruptedAnimalData(astreaOneCorruptedAnimalData);
            corruptedAnimalSpriteControl.PlayAnimationForced(AnimationType.Attack, AnimationChangeType.ReturnToIdleAnimation);


            yield return new WaitForSeconds(0.2f);
            UnitEffects unitEffects = source.GetComponent<UnitEffects>();
            // Existing effects are removed with their callbacks, but the omni-soul effect and the
            // restored effects below are added without callbacks.
            unitEffects.RemoveAllEffectsWithCallbacks();

            unitEffects.AddEffect(omniSoulEffect, EffectsValues.NO_VALUE, callEffectsCallbacks: false);

            // The snapshot for source must already exist; its effects are re-added with their
            // stored amounts, in snapshot order.
            StartingEffect[] previousEffects = GetAstreaReturnPreviewEffects(source).previousEffects;
            for (int i = 0; i < previousEffects.Length; i++)
            {
                unitEffects.AddEffect(previousEffects[i].Effect, previousEffects[i].EffectAmount, callEffectsCallbacks: false);
            }

            CorruptedAnimalCorruptionStats corruptedAnimalCorruptionStats = source.GetComponent<CorruptedAnimalCorruptionStats>();

            corruptedAnimalCorruptionStats.SetInfinityCorruption(false);
            int maxCorruption = GetAstreaOneStartingMaxCorruption();
            // Passes half the max, rounded down by integer division, together with the full max:
            // 38 gives 19 and 38.
            corruptedAnimalCorruptionStats.ModifyMaxCorruption(maxCorruption / 2, maxCorruption, 0.5f, false);

            int modifyEnemiesIndex = astreaLevel.GetDifficultyLevelModifyEnemiesHighestIndex();
            int modifyDirectionValue = astreaOneCorruptedAnimalData.GetMaxOverCorruption(modifyEnemiesIndex);
            modifyDirectionValue += ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.GetCrypticMementoOmenActionAmount();
            // The new over-corruption limit is the data's value for the same difficulty index plus
            // the omen handler's extra amount, set as an exact value.
            corruptedAnimalCorruptionStats.ModifyMaxOverCorruptionExactlyNewAmountAndZero(modifyDirectionValue);

            CorruptedAnimalInitializer corruptedAnimalInitializer = source.GetComponent<CorruptedAnimalInitializer>();
            // Over-corruption and the tooltip name are rebuilt from the same data the sprite now
            // uses.
            corruptedAnimalInitializer.CorruptedAnimalOverCorruption.Initialize(astreaOneCorruptedAnimalData);
            corruptedAnimalInitializer.InitializeTooltipNameInstance(astreaOneCorruptedAnimalData);

            yield return new WaitForSeconds(0.1f);
        }

        private AstreaReturnPreviewEffects GetAstreaReturnPreviewEffects(GameObject astreaGameObject)
        {
            for (int i = 0; i < astreaReturnPreviewEffectsList.Count; i++)
            {
                if (astreaReturnPreviewEffectsList[i].astreaGameObject == astreaGameObject) 
                {
                    return astreaReturnPreviewEffectsList[i];
                }
            }

            return null;
        }

        public void PopulateAstreaReturnPreviewEffects(GameObject astreaGameObject, List<EffectInstance> activeEffectsListBeforeRemoval)
        {
            // Drops any earlier snapshot for this object first, so each object keeps at most one;
            // Remove changes nothing when none was found.
            AstreaReturnPreviewEffects astreaReturnPreviewEffectsObtained = GetAstreaReturnPreviewEffects(astreaGameObject);
            astreaReturnPreviewEffectsList.Remove(astreaReturnPreviewEffectsObtained);
            
            // The list is cleared only when no remaining snapshot belongs to an active corrupted
            // animal; if even one does, every entry stays.
            bool shouldClearAstreaReturnPreviewEffects = true;
            for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
            {
                GameObject corruptedAnimalGameObject = currentCorruptedAnimals.activeCorruptedAnimals[i];
                for (int j = 0; j < astreaReturnPreviewEffectsList.Count; j++)
                {
                    if (corruptedAnimalGameObject == astreaReturnPreviewEffectsList[j].astreaGameObject)
                    {
                        shouldClearAstreaReturnPreviewEffects = false;
                    }
                }
            }

            if (shouldClearAstreaReturnPreviewEffects) 
            {
                astreaReturnPreviewEffectsList.Clear();
            }

            // The copied array does not depend on the passed list, so clearing that list later
            // leaves the snapshot intact.
            StartingEffect[] previousEffects = new StartingEffect[activeEffectsListBeforeRemoval.Count];
            for (int i = 0; i < activeEffectsListBeforeRemoval.Count; i++)
            {
                previousEffects[i] = new StartingEffect(activeEffectsListBeforeRemoval[i].Effect, activeEffectsListBeforeRemoval[i].EffectAmount);
            }

            AstreaReturnPreviewEffects newAstreaReturnPreviewEffects = new AstreaReturnPreviewEffects(previousEffects, astreaGameObject);

            astreaReturnPreviewEffectsList.Add(newAstreaReturnPreviewEffects);

            AstreaReturnPreviewEffects getLatestAstreaReturnPreviewEffectsObtainedObtained = GetAstreaReturnPreviewEffects(astreaGameObject);
        }
    }
}
