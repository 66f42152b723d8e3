/*
 * Runs a fixed number of purify or corrupt lightning hits, picking the corrupted or purified
 * lightning action by the corrupt flag and, for twin smash, adding bonus hits from the runic oar
 * omen.
 */
using NaughtyAttributes;
using System;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(
        fileName = "PurifyCorruptXTimesAction",
        menuName = "Data/Battle/Battle Actions/Purification Actions/PurifyCorruptXTimes Action")]
    public class PurifyCorruptXTimesAction : BattleAction
    {
        [Header("Purify Action")]
        [SerializeField, HideIf(nameof(corrupt))] private PurifiedLightningAction purifiedLightningAction;
        [SerializeField] private bool corrupt;
        [SerializeField, ShowIf(nameof(corrupt))] private CorruptedLightningAction corruptedLightningAction;
        [SerializeField] private int timesAmount;
        [SerializeField] private bool twinSmash;

        /// <summary>
        /// The amount argument is the strength of each hit; the hit count comes from timesAmount.
        /// With twinSmash on the purify branch and a runic oar handler set, the handler's result
        /// (called with true) is added, so timesAmount 2 plus 1 gives 3 hits.
        /// </summary>
        public override void CastTargetAmount(GameObject target, int purifyCorruptAmount, GameObject source)
        {
            if (corrupt)
            {
                corruptedLightningAction.SingleTargetCastDefault(target, timesAmount, purifyCorruptAmount, source);
            }
            else
            {
                int purifyTimes = timesAmount;
                if (twinSmash && ReferenceSingleton<CellariusOmensHandler>.Instance.RunicOarOmenAction != null)
                {
                    purifyTimes += ReferenceSingleton<CellariusOmensHandler>.Instance.RunicOarOmenAction(true);
                }
                purifiedLightningAction.SingleTargetCastDefault(target, purifyTimes, purifyCorruptAmount, source);
            }
        }

        /// <summary>
        /// Returns the hit count with a breakdown text for display. Only purify twin-smash actions
        /// in a battle scene with a runic oar handler get a breakdown, and they call the handler
        /// with false: timesAmount 2 and a result of 1 give (3, "3(2+1)"). All other cases return
        /// timesAmount with an empty string.
        /// </summary>
        public Tuple<int, string> GetTimesAmount()
        {
            if (!corrupt && twinSmash)
            {
                int purifyTimes = timesAmount;
                if (GameScenesUtils.IsBattleScene() &&
                   ReferenceSingleton<CellariusOmensHandler>.Instance.RunicOarOmenAction != null)
                {
                    purifyTimes += ReferenceSingleton<CellariusOmensHandler>.Instance.RunicOarOmenAction(false);
                    return Tuple.Create(purifyTimes, $"{purifyTimes}({timesAmount}+{purifyTimes - timesAmount})");
                }
            }
            
            return Tuple.Create(timesAmount, "");
        }
    }
}
