/*
 * Reacts to a large purify or corrupt. CheckVortexBubbleEffect compares an amount with the
 * threshold, and ActivateEffect queues a coroutine through the before-all-actions queue. The
 * coroutine decreases this effect on the owner by 1 and waits two frames. It then purifies the
 * owner, or for a corrupted bubble corrupts it, by the effect amount with VFX and SFX. Both
 * description paths share one formatter and differ only in showing the amount or X.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization.SmartFormat;
using Utils;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "VortexBubbleEffect", menuName = "Data/Battle/Effects/Cellarius/VortexBubble Effect")]
    public class VortexBubbleEffect : Effect
    {
        [Header("Action Specifics")]
        [SerializeField] private int purifyCorruptAmountToTrigger;
        [SerializeField] private bool corruptedBubble;
        [SerializeField] private VortexBubbleCustomTag vortexBubbleCustomTag;

        public int PurifyCorruptAmountToTrigger { get => purifyCorruptAmountToTrigger; }
        public bool CorruptedBubble { get => corruptedBubble; }

        protected override string GetEffectDescriptionWithAmountReplacedWithX(string localizedDescription, int amount, GameObject effectOwner)
        {
            return GetVortexBubbleBaseDescription(localizationManager.GetLocalizedX());
        }

        protected override string GetEffectDescriptionWithAmount(int amount, GameObject effectOwner)
        {
            return GetVortexBubbleBaseDescription(amount.ToString());
        }

        public string GetVortexBubbleBaseDescription(string effectAmount)
        {
            string description = GetLocalizedDescription();
            string decreaseDescription = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedThenDecreaseEffect(this, 1, false);

            return Smart.Format(description, purifyCorruptAmountToTrigger,
                localizationManager.GetLocalizedPurifyOrCorruptionWord(!corruptedBubble),
                effectAmount, decreaseDescription, Smart.Format(localizationManager.GetLocalizedString(vortexBubbleCustomTag.TagIDDescription), 1));
        }

        public bool CheckVortexBubbleEffect(int purifyCorruptAmount)
        {
            // Example: with a threshold of 4, an amount of 4 returns true and 3 returns false.
            return purifyCorruptAmount >= purifyCorruptAmountToTrigger;
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            int amount = effectAmount;
            // Unlike ForcefulStream and Frenzy, no game-state change follows the enqueue here.
            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueOnBeforeAllActionsAction(VortexBubbleCoroutine(amount, effectOwner));
            return effectAmount;
        }

        private IEnumerator VortexBubbleCoroutine(int purifyCorruptAmount, GameObject effectOwner)
        {
            // One stack is spent per activation, before the owner's corruption is read.
            effectOwner.GetComponent<UnitEffects>().IsEffectActiveAndDecreaseEffect(this, 1, false, true);
            yield return InvokeAlternatives.WaitForFrames(2, false);
            CorruptionStats corruptionStatsOwner = effectOwner.GetComponent<CorruptionStats>();
            if (!corruptedBubble)
            {
                // A purifying bubble acts only while the owner has corruption above 0.
                if (corruptionStatsOwner.CurrentCorruption > 0)
                {
                    SpawnVFXAndPlaySFX(effectOwner);
                    corruptionStatsOwner.Purify(purifyCorruptAmount);
                }
            }
            else
            {
                // On a corrupted animal a corrupting bubble needs corruption above 0. Any other
                // owner is corrupted without that check.
                if (corruptionStatsOwner is CorruptedAnimalCorruptionStats)
                {
                    if (corruptionStatsOwner.CurrentCorruption > 0)
                    {
                        SpawnVFXAndPlaySFX(effectOwner);
                        corruptionStatsOwner.Corrupt(purifyCorruptAmount);
                    }
                }
                else
                {
                    SpawnVFXAndPlaySFX(effectOwner);
                    corruptionStatsOwner.Corrupt(purifyCorruptAmount);
                }
            }
            yield return new WaitForSeconds(0.2f);
        }

        private void SpawnVFXAndPlaySFX(GameObject effectOwner)
        {
            // The SFX plays only with VFX enabled, but the VFX spawn call runs either way.
            if (IsVFXEnabled())
            {
                PlayEffectActivationSFX();
            }
            SpawnVFX(GetVFXOwnerPosition(effectOwner));
        }
    }
}
