/*
 * A start-of-turn omen whose value depends on the current map area. ActivateOmen looks up that
 * value by area index and passes it on.
 */
using UnityEngine;
using Astrea.BattleActions;
using UnityEngine.Events;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CursedFlagOmenData", menuName = "Data/Battle/Omens System/Omen Data/Anomaly/CursedFlagOmenData")]
    public class CursedFlagOmenData : OnStartOfTurnOmenData
    {
        [Header("Cursed Flag")]
        [SerializeField] int[] valuesBasedOnChapter;
        [SerializeField] MapHandler mapHandler;

        public override void ActivateOmen(GameObject target = null)
        {
            // The array needs one entry per area index. A larger index throws an
            // IndexOutOfRangeException.
            ActivateOmen(valuesBasedOnChapter[mapHandler.CurrentAreaIndex], target);
        }
    }
}
