/*
 * Extends the all-target purify bonus. The bonus is recomputed on each purify from the starter
 * dice in the player's hand, and at battle start every starter-tier die in the draw pool is moved
 * to discard after a short delay. Initialize sets a handler flag and registers the start action
 * before the base adds the purify modifier. OmenRemoved reverses both, then runs the base
 * teardown.
 */
using GalreNia.Tools;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "StalkingJesterOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/StalkingJester Omen Data")]
    public class StalkingJesterOmenData : IncreasePurifyReceivedByAllTargetsOmenData
    {
        protected Action omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = new Action(() =>
            {
                // The list is taken at battle start; the delayed move uses these items and
                // amounts.
                List<InventoryItem> starterDiceInvetoryItems = ReferenceSingleton<AssetsReference>.Instance.DrawPool.GetAllInventoryItemDiceFromSpecificTier(ReferenceSingleton<AssetsReference>.Instance.StarterDieTier);
                // With no starter dice in the draw pool, nothing happens and no feedback plays.
                if (starterDiceInvetoryItems.Count > 0)
                {
                    omenInstance.ActivateOmenFeedback();
                    // Feedback starts first, then the move runs 0.6 seconds later through the
                    // shared coroutine handler.
                    InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, 0.6f, () =>
                    {
                        for (int i = 0; i < starterDiceInvetoryItems.Count; i++)
                        {
                            // Each item's whole amount is removed from the draw pool and added to
                            // discard.
                            ReferenceSingleton<AssetsReference>.Instance.DrawPool.DecreaseDiceAmount(starterDiceInvetoryItems[i].dice, starterDiceInvetoryItems[i].amount, true);
                            ReferenceSingleton<AssetsReference>.Instance.Discard.IncreaseDiceAmount(starterDiceInvetoryItems[i].dice, starterDiceInvetoryItems[i].amount, false, true);
                        }
                    });
                }
            });
            ReferenceSingleton<MiscOmensHandler>.Instance.HasStalkingJesterOmen = true;
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.StartOfBattleOmenActions.Add(omenAction);
            base.Initialize(omenInstance);
        }

        protected override int GetAdditionalPurifyAmount()
        {
            string starterDieTierName = ReferenceSingleton<AssetsReference>.Instance.StarterDieTier.name;
            // Counts starter-tier dice in hand by tier name, divides by TriggerAmount and floors:
            // 5 dice, TriggerAmount 2 and additionalPurifyAmount 3 give floor(2.5) = 2, so 6.
            return Mathf.FloorToInt((float)ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceByTypeAmount(false, true)[starterDieTierName] / (float)TriggerAmount) * additionalPurifyAmount;
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.HasStalkingJesterOmen = false;
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.StartOfBattleOmenActions.Remove(omenAction);
            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
        {
            // The description shows the per-step amount and TriggerAmount, not the bonus currently
            // computed.
            return Smart.Format(this.GetOmenRawLocalizedDescription(), additionalPurifyAmount, TriggerAmount);
        }
    }
}
