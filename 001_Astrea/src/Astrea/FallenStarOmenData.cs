/*
 * Event omen that, at battle start, flags the fallen star and disables all player runes. At battle
 * end it advances a counter, and evolves into the rising star omen once the counter reaches
 * TriggerAmount, or at once if counting is off. Evolving unregisters both battle actions and
 * clears the flag, then swaps the player's list entry at the same index. Finally it reinitializes
 * the shared instance with the new data and marks the new omen discovered. The description formats
 * TriggerAmount and ActionValue into the raw text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "FallenStarOmenData", menuName = "Data/Battle/Omens System/Omen Data/Event/FallenStarOmenData")]
    public class FallenStarOmenData : OmenData
    {
        [Header("CodexOfBurdensOmenData Omen")]
        [SerializeField] private BattleActions.PlayerCurrentRunes playerCurrentRunes = default;
        [SerializeField] private OmenData risingStarOmenData = default;
        [SerializeField] private PlayerCurrentOmens playerCurrentOmens = default;
        [SerializeField] private OmensListsList omensListsList = default;

        /// <summary>
        /// Kept in fields so OmenRemoved removes the exact delegates that were added.
        /// </summary>
        private System.Action startBattleOmenAction;
        private System.Action endOfBattleOmenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            this.startBattleOmenAction = () =>
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();
                playerCurrentRunes.SetPlayerHaveFallenStar(true);
                playerCurrentRunes.DisableAllRunes();
            };
            this.endOfBattleOmenAction = () =>
            {
                bool evolveOmen = false;
                // With counting enabled and TriggerAmount 3, the third end of battle evolves the
                // omen; with counting disabled, the first one does.
                if (this.EnableOmenCounter)
                {
                    counter++;
                    omenInstance.UpdateOmenCounter();
                    // Equality check: the omen evolves on the call where the incremented counter
                    // equals TriggerAmount.
                    if (counter == TriggerAmount)
                    {
                        evolveOmen = true;
                    }
                }
                else
                {
                    evolveOmen = true;
                }
                if (evolveOmen)
                {
                    // Unregisters both battle actions and clears the fallen star flag, so the
                    // replaced omen does not run again.
                    this.OmenRemoved();

                    RuntimeOmenData runtimeOmenData = new RuntimeOmenData(risingStarOmenData, 0);
                    int runtimeOmenIndex = playerCurrentOmens.GetRuntimeOmenIndex(this);
                    // RemoveAt followed by Insert keeps the rising star at the fallen star's
                    // position in the list.
                    playerCurrentOmens.RuntimeOmens.RemoveAt(runtimeOmenIndex);
                    playerCurrentOmens.RuntimeOmens.Insert(runtimeOmenIndex, runtimeOmenData);

                    // The same instance is reused and reinitialized before the new data's
                    // Initialize, so the new omen attaches to it.
                    omenInstance.Initialize(risingStarOmenData, 0);
                    risingStarOmenData.Initialize(omenInstance);

                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    omensListsList.BlessingDiscovered(risingStarOmenData);
                }
            };
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.StartOfBattleOmenActions.Add(this.startBattleOmenAction);
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.EndOfBattleOmenActions.Add(this.endOfBattleOmenAction);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.StartOfBattleOmenActions.Remove(this.startBattleOmenAction);
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.EndOfBattleOmenActions.Remove(this.endOfBattleOmenAction);
            playerCurrentRunes.SetPlayerHaveFallenStar(false);
        }

        public override string OmenConvertedDescription()
        {
            // Smart.Format fills placeholder 0 with TriggerAmount and placeholder 1 with
            // ActionValue.
            string clearEffectsChanceLocalizedDescription = Smart.Format(this.GetOmenRawLocalizedDescription(), this.TriggerAmount, this.ActionValue);
            return clearEffectsChanceLocalizedDescription;
        }
    }
}
