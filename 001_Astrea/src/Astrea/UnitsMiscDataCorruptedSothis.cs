/*
 * Corrupted Sothis variant of the unit data, driving an EvilSoulHeat counter. Each purify during
 * the player's turn adds one, and at the end of all turns the counter resets only when it sits
 * exactly at its maximum.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// This contains the unit miscellaneous data for Corrupted Sothis.
    /// </summary>
    [CreateAssetMenu(fileName = "UnitsMiscData", menuName = "Data/Battle/Units/UnitsMiscDataCorruptedSothis")]
    public class UnitsMiscDataCorruptedSothis : UnitsMiscData
    {
        [Header("Corrupted Sothis")]
        [HorizontalLine(2f, EColor.Black)]
        [SerializeField] private EvilSoulHeat evilSoulHeat;

        public override void OnEndOfAllTurns()
        {
            if (evilSoulHeat.EvilSoulHeatCounter == evilSoulHeat.EvilSoulHeatMaxCounter)
                evilSoulHeat.ResetSoulHeat();
        }

        public override void CustomOnPurifyEffects()
        {
            if(ReferenceSingleton<TurnManager>.Instance.CurrentTurn == ReferenceSingleton<TurnManager>.Instance.PlayerTurn)
                evilSoulHeat.ModifyEvilSoulHeat(1);
        }
    }
}
