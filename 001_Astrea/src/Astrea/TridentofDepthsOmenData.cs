/*
 * Trades purification for extra waves. The Cellarius wave slot gains a fixed bonus, and a final
 * purify modifier on the Purify handler's list subtracts a fixed amount. Base new-rune setup runs
 * first. OmenRemoved clears the slot and removes the same modifier instance.
 */
using System;
using System.Collections.Generic;
using Events;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "TridentofDepthsOmenData", menuName = "Data/Battle/Omens System/Omen Data/Cellarius/TridentofDepthsOmenData")]
    public class TridentofDepthsOmenData : OnNewRuneOmenData
    {
        [Header("Trident of Depths")]
        [SerializeField] private int additionalWaveAmount;
        [SerializeField] private int fewerPurificationAmount;

        [NonSerialized] Func<int, int> omenAction;
        public override void Initialize(OmenInstance omenInstance)
        {
            base.Initialize(omenInstance);
            // Example: with an additionalWaveAmount of 1, an incoming 3 becomes 4.
            ReferenceSingleton<CellariusOmensHandler>.Instance.TridentOfDepthsWaveOmenAction = (effectAmount) => effectAmount + additionalWaveAmount;

            // Example: with a fewerPurificationAmount of 2, a purify of 10 becomes 8. There is no
            // lower bound, so 1 becomes -1.
            omenAction = (purifyAmount) => purifyAmount - fewerPurificationAmount;
            // Kept in a field so Remove can find this exact delegate in the shared list.
            ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyFinalModifierOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<CellariusOmensHandler>.Instance.TridentOfDepthsWaveOmenAction = null;
            ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyFinalModifierOmenActions.Remove(omenAction);
        }

        public override string OmenConvertedDescription()
        {
            // Three lines, in order: the wave bonus, the base new-rune description, and the
            // localized reduced-purification text with the amount.
            return Smart.Format(GetOmenRawLocalizedDescription(), additionalWaveAmount) + "\n" + base.OmenConvertedDescription() + "\n" +Smart.Format(localizationManager.GetLocalizedString("YouDealLessPurification"), fewerPurificationAmount);
        }
    }
}
