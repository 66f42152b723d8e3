/*
 * Adds each corruption amount to counter and fires the battle action once for every full
 * TriggerAmount, keeping the remainder for later. It raises MiscOmensHandler's
 * SpectralHarvesterOmenActive flag on Initialize and lowers it on removal. The description appends
 * the counter explanation to the inherited corruption text.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SpectralHarvesterOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/SpectralHarvesterOmenData")]
    public class SpectralHarvesterOmenData : OnPlayerCorruptUseBattleActionOmenData
    {
        const string increaseThisCounterForCorruptionReceivedID = "IncreaseThisCounterForCorruptionReceived";
        [System.NonSerialized] private OmenInstance omenInstance;

        public override void Initialize(OmenInstance omenInstance)
        {
            this.omenInstance = omenInstance;
    
            base.Initialize(omenInstance);

            ReferenceSingleton<MiscOmensHandler>.Instance.SpectralHarvesterOmenActive = true;
        }

        protected override void ActivateOmenWithCorruptAmount(int corruptAmount)
        {

            // For example, with counter 2, a corruptAmount of 7 and TriggerAmount 4, the
            // provisional total is 9, which gives 2 triggers. That plays two feedbacks, runs one
            // action worth ActionValue times 2 a frame later, and leaves counter at 1.
            int provisionalCounter = counter + corruptAmount;

            // A TriggerAmount of zero would make this float division infinite.
            int timesToTrigger = Mathf.FloorToInt((float)provisionalCounter / (float)TriggerAmount);

            for (int i = 0; i < timesToTrigger; i++)
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();
            }
            if (timesToTrigger > 0)
            {
                // Multiple triggers are merged into one call with a multiplied amount, deferred by
                // a frame, rather than one call per trigger.
                InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, () => OmenLogic.ActivateOmen(BattleAction, ActionValue * timesToTrigger), false);
            }
            // Keeps only the remainder below TriggerAmount, so excess corruption carries over to
            // the next event.
            counter = provisionalCounter - (timesToTrigger * TriggerAmount);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.SpectralHarvesterOmenActive = false;
            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
        {
            return GetWheneverCorruptEnemyChantLocalized() + localizationManager.GetLocalizedString(increaseThisCounterForCorruptionReceivedID) + "\n" +
                Smart.Format(GetCorruptEnemyChantWithCounterTextWithCheckCounterKept(), TriggerAmount, GetOmenConvertedDescriptionBattleAction().LowercaseFirst());
        }
    }
}
