/*
 * Adds each exceeded-purify amount to the omen's counter and fires the omen once for every full
 * TriggerAmount, carrying the remainder over to later calls. The description joins the exceed text
 * with a counter-reaches line and may append the kept-between-battles note.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AstriumVesselOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/AstriumVesselOmenData")]
    public class AstriumVesselOmenData : PlayerAndSentinelsExceededPurifyOmenData
    {
        protected override void ExceededPurifyAction(int exceededPurifyAmount, OmenInstance omenInstance)
        {
            int astriumVesselEffectAmount = counter + exceededPurifyAmount;
            // With a counter of 2, an excess of 7 and a TriggerAmount of 4, the total is 9, which
            // gives 2 activations.
            int activationsAmount = Mathf.FloorToInt(astriumVesselEffectAmount / (float)TriggerAmount);
            for (int i = 0; i < activationsAmount; i++)
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();
                ActivateOmenWithoutCounter(null);
            }

            // Keeps only the remainder, so the example above stores 9 - 2 * 4 = 1 for the next
            // excess.
            counter = (astriumVesselEffectAmount - (activationsAmount * TriggerAmount));
            omenInstance.UpdateOmenCounter();
        }

        public override string OmenConvertedDescription()
        {
            string omenDescription = Smart.Format(GetPurifyReceiveThatExceedDescription(), GetOmenRawLocalizedDescription()) + "\n" + Smart.Format(localizationManager.GetLocalizedWhenThisCounterReaches(), TriggerAmount, GetOmenConvertedDescriptionBattleAction().LowercaseFirst());
            return CheckAppendCounterKeptBetweenBattlesDescription(omenDescription);
        }
    }
}
