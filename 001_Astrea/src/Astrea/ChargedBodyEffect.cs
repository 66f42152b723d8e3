/*
 * Each activation purifies one randomly picked active corrupted enemy by the effect amount, plays
 * its visual and sound, and returns the amount reduced by a fixed step. It then queues a
 * fixed-update wait on the game state's action queue and switches to the queue state. That wait
 * holds the queue two frames past the battle handler's corruption wait. Applying or increasing the
 * effect only spawns a visual. The description combines a localized trigger text, an either-or of
 * the light shield and barrier names, the purify action text and a localized decrease line.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ChargedBodyEffect", menuName = "Data/Battle/Effects/Hevelius/ChargedBody Effect")]
    public class ChargedBodyEffect : Effect
    {
        [Header("Charged Body")]
        [SerializeField] private CurrentActiveUnits currentActiveUnits;
        /// <summary>
        /// Subtracted from the amount after each activation that purifies; for example, amount 5
        /// with step 2 leaves 3.
        /// </summary>
        [SerializeField] int decreaseChargedBodyAmount;
        [SerializeField] private BattleAction playerBattleAction;
        [SerializeField] private BattleAction companionBattleAction;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        [Header("Description")]
        [SerializeField] private PurifyAction purifyAction;
        [SerializeField] private EffectsList effectsList;


        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            // Unlike the amount variant, this passes -1 to the purify action description instead
            // of an amount.
            return UnityEngine.Localization.SmartFormat.Smart.Format(localizedDescription,
                GetEffectOrEffectDescription(),
                purifyAction.GetActionDescription(-1)) + "\n"
                + localizationManager.GetLocalizedThenDecreaseEffect(this, decreaseChargedBodyAmount, false).UppercaseFirst();
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return UnityEngine.Localization.SmartFormat.Smart.Format(GetLocalizedDescription(),
                GetEffectOrEffectDescription(),
                purifyAction.GetActionDescription(amount)) + "\n"
                + localizationManager.GetLocalizedThenDecreaseEffect(this, decreaseChargedBodyAmount, false).UppercaseFirst();
        }
        private string GetEffectOrEffectDescription()
        {
            return UnityEngine.Localization.SmartFormat.Smart.Format(localizationManager.GetLocalizedString("TwoEffectsOr"),
                effectsList.LightShieldEffect.GetEffectName(),
                effectsList.BarrierEffect.GetEffectName());
        }

        protected override string GetLocalizedDescription()
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("WheneverEffectIsAppliedPlayerSentinels");
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // Initialize and increase share the same path, so a first application spawns the same
            // visual as a later increase.
            EffectIncreased(effectAmount, effectOwner, source);
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            SpawnSecondVFX(3);
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // With no active enemy, nothing is purified and the amount comes back unchanged, so
            // the effect does not decay.
            if (!currentCorruptedAnimals.IsAnyEnemyActive())
            {
                return effectAmount;
            }

            effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true, true);
            // Relies on the check above for a non-empty list of active corrupted animals.
            CorruptionStats enemyCorruptionStats = currentCorruptedAnimals.activeCorruptedAnimals.PickRandom().GetComponent<CorruptionStats>();
            enemyCorruptionStats.Purify(effectAmount, null, CorruptionPurifyModifierEnum.NONE, true);
            SpawnThirdVFX(GetVFXOwnerPosition(enemyCorruptionStats.gameObject), 3);
            // The sound plays only when visuals are enabled, while the visual spawn above is
            // called either way.
            if (IsVFXEnabled())
            {
                PlayEffectActivationSFX();
            }
            // The wait is queued before switching to the queue state, so the state starts with it
            // already in place.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(WaitFewFramesToCheckIfEnemyWasDefeated());
            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            return effectAmount - decreaseChargedBodyAmount;
        }

        private IEnumerator WaitFewFramesToCheckIfEnemyWasDefeated()
        {
            // Waits FramesToWaitToUpdateCorruption plus two fixed updates; with a value of 3, that
            // is 5 iterations.
            for (int i = 0; i < ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 2; i++)
            {
                yield return new WaitForFixedUpdate();
            }
        }
    }
}
