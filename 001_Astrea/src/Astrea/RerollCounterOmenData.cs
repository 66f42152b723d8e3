/*
 * Counts rerolled dice by calling ActivateOmen once per die in each reroll batch, and plays the
 * omen feedback whenever Counter reads 0 after a die. Once the batch is processed, the instance
 * blinks if Counter is one short of TriggerAmount and stops blinking otherwise, then refreshes its
 * counter display. Unless the counter is kept between battles, the instance is registered for
 * end-of-battle restart.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RerollCounterOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/RerollCounter Omen Data")]
    public class RerollCounterOmenData : OnRerollOmenData
    {
        [Header("RerollCounterOmenData")]
        [SerializeField] private string everyXDiceRerolledTextID = "EveryXDiceRerolled";

        /// <summary>
        /// Carried as a serialized asset setting.
        /// </summary>
        [SerializeField] bool orrery;

        private OmenInstance omenInstance;

        public override void Initialize(OmenInstance omenInstance)
        {
            this.omenInstance = omenInstance;
            // OmenRemoved checks the same flag, so it removes the instance only from the list that
            // Initialize added it to.
            if (!KeepOmenCounterBetweenBattles)
            { ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmens.Add(omenInstance); }
            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            if (!KeepOmenCounterBetweenBattles)
            { ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmens.Remove(omenInstance); }
            base.OmenRemoved();
        }

        protected override System.Action<System.Collections.Generic.List<DiceInstance>> InitializeOmenAction(OmenInstance omenInstance)
        {
            return (diceInstances) =>
            {
                for (int i = 0; i < diceInstances.Count; i++)
                {
                    ActivateOmen();
                    // Checked after every die, so a batch that returns Counter to 0 more than once
                    // plays the feedback each time.
                    if (Counter == 0)
                    {
                        omenInstance.EnqueueOmenFeedbackAndPlay();
                    }
                }
                // With TriggerAmount 5, a Counter of 4 starts the blinking, and any other value
                // stops it.
                if (Counter == TriggerAmount - 1)
                {
                    omenInstance.PlayBlinkingFeedback();
                }
                else
                {
                    omenInstance.StopBlinkingFeedback();
                }
                omenInstance.UpdateOmenCounter();
            };
        }

        public override string OmenConvertedDescription()
        {
            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(everyXDiceRerolledTextID), TriggerAmount) + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + base.OmenConvertedDescription();
        }
    }
}
