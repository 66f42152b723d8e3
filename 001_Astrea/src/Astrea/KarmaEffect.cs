/*
 * A Karma stack that converts stacks into corruption once they reach a threshold lowered by the
 * player's guilt effect. Each call triggers as many times as the stack holds whole thresholds,
 * corrupting once per trigger. In normal mode it corrupts the owner, reduced by forgiveness, and
 * fires the listed effects. In corrupted mode it corrupts the player with no modifier restriction.
 * The used stacks are then removed. Descriptions show modified numbers as "result(base-modifier)".
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "KarmaEffect", menuName = "Data/Battle/Effects/Orion/Karma Effect")]
    public class KarmaEffect : Effect
    {
        [Header("Karma")]
        [SerializeField] private int corruptionAmount;
        [SerializeField] private int amountToTriggerKarma;

        [Header("Corrupted Karma")]
        [SerializeField] private bool corruptedKarma;

        [Header("Description")]
        [SerializeField] private Astrea.BattleActions.CorruptAction corruptAction;

        [Header("Karma Modifier Effects")]
        [SerializeField, HideIf("corruptedKarma")] private BaseDecreaseActivationAmountEffect guiltEffect;
        [SerializeField, HideIf("corruptedKarma")] private BaseDecreaseActivationAmountEffect forgivenessEffect;

        [Header("Effects To Activate On Karma Triggered")]
        [SerializeField, HideIf("corruptedKarma")] private Effect[] effectsToActivateOnDebtTriggered;

        public int AmountToTriggerKarma => amountToTriggerKarma;
        /// <summary>
        /// Looked up on every access from the battle's player object, so the getters below only
        /// read it after confirming a battle scene.
        /// </summary>
        private UnitEffects unitEffects => ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>();
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // -4 is passed as it stands; the corruption text then fills the format string that
            // comes back.
            string effectActiveBaseCorruptAction = Smart.Format(corruptAction.GetActionDescription(-4), GetKarmaCorruptionModifierText());
            return localizationManager.GetLocalizedWhenReachEffectActivateBaseFormatted(GetKarmaTriggerModifierText(), this, effectActiveBaseCorruptAction, GetKarmaTriggerModifierText())
                + (corruptedKarma ? "" : ("\n" + localizationManager.GetLocalizedCorruptionNotIncreasedByCorruptionModifier()));
        }
        private string GetKarmaTriggerModifierText()
        {
            int guiltEffectAmount = GetGuiltEffectAmount(true);
            // With threshold 6 and guilt 2 this yields "4(6-2)"; with no guilt it is just "6".
            return guiltEffectAmount > 0 ? (amountToTriggerKarma - guiltEffectAmount).ToString() + string.Format("({0}-{1})", amountToTriggerKarma, guiltEffectAmount) : amountToTriggerKarma.ToString();
        }
        private int GetGuiltEffectAmount(bool activateFeedback)
        {
            // Corrupted mode and non-battle scenes report zero, so the player lookup never runs
            // outside battle.
            if(corruptedKarma) return 0;
            if (!isOnBattleScene)
                return 0;
            // The description passes true for feedback, while the trigger path passes false.
            return unitEffects.IsEffectActiveGetAmount(guiltEffect, activateFeedback);



        }
        private string GetKarmaCorruptionModifierText()
        {
            int forgivenessEffectAmount = GetForgivenessEffectAmount(true);
            // With corruption 3 and forgiveness 1 this yields "2(3-1)".
            return forgivenessEffectAmount > 0 ? (corruptionAmount - forgivenessEffectAmount).ToString() + string.Format("({0}-{1})", corruptionAmount, forgivenessEffectAmount) : corruptionAmount.ToString();
        }
        private int GetForgivenessEffectAmount(bool activateFeedback)
        {
            if(corruptedKarma) return 0;
            if (!isOnBattleScene)
                return 0;
            return unitEffects.IsEffectActiveGetAmount(forgivenessEffect, activateFeedback);

        }
        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            EffectIncreased(effectAmount, effectOwner, source);
        }
        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // Guilt lowers the threshold, but never below one stack per trigger.
            int amountToTrigger = Mathf.Max(1, amountToTriggerKarma - GetGuiltEffectAmount(false));
            if (effectAmount >= amountToTrigger)
            {
                // The stack is split into whole thresholds: 11 stacks with a threshold of 4 gives
                // 2 triggers.
                int totalTriggersFromKarma = Mathf.FloorToInt((float)effectAmount / (float)amountToTrigger);
                // In that example 8 stacks are removed and 3 carry over toward the next trigger.
                int totalAmountRemoved = totalTriggersFromKarma * amountToTrigger;
                UnitEffects targetUnitEffects = effectOwner.GetComponent<UnitEffects>();
                for (int i = 0; i < totalTriggersFromKarma; i++)
                {
                    if (!corruptedKarma)
                    {
                        // Forgiveness is re-read on every iteration and subtracted from
                        // corruptionAmount before corrupting the owner.
                        effectOwner.GetComponent<CorruptionStats>().Corrupt(corruptionAmount - GetForgivenessEffectAmount(false), null, CorruptionPurifyModifierEnum.CANTBEINCREASEDCORRUPTION, false);
                    }
                    else
                    {
                        // Corrupted mode targets the player rather than the owner, passing NONE
                        // and true instead.
                        ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<CorruptionStats>().Corrupt(corruptionAmount, null, CorruptionPurifyModifierEnum.NONE, true);
                    }
                    if (!corruptedKarma)
                        for (int j = 0; j < effectsToActivateOnDebtTriggered.Length; j++)
                        {
                            targetUnitEffects.IsEffectActiveWithActivation(effectsToActivateOnDebtTriggered[j]);
                        }
                }
                targetUnitEffects.IsEffectActive(this);
                // The stacks are removed once after the loop, using the total consumed by all
                // triggers.
                targetUnitEffects.IsEffectActiveAndDecreaseEffect(this, totalAmountRemoved);
                PlaySecondEffectActivationSFX();
                SpawnSecondVFX(GetVFXOwnerPosition(effectOwner), 3f);
                return;
            }
            // Below the threshold only the first-stage feedback plays, and the stack is left
            // untouched.
            PlayEffectActivationSFX();
            SpawnVFX(GetVFXOwnerPosition(effectOwner), 3f);
        }
        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            EffectIncreased(effectAmount, effectOwner, null);
            return effectAmount;
        }
    }

}
