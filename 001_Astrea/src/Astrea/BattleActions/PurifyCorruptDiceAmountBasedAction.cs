/*
 * Purify action whose counter is a dice count from the player dice hand holder, taken either by
 * tier or by name as enableDiceAmountByName chooses. The count then flows through the inherited
 * base and multiplier formula.
 */
namespace Astrea.BattleActions
{
    using NaughtyAttributes;
    using System.Collections.Generic;
    using UnityEngine;

    [CreateAssetMenu(fileName = "PurifyCorruptDiceAmountBasedAction", menuName = "Data/Battle/Battle Actions/Purification Actions/PurifyCorruptDiceAmountBased Action")]
    public class PurifyCorruptDiceAmountBasedAction : PurifyCorruptWithMultiplierActions
    {
        [Header("Action Specifics")]
        [SerializeField, HideIf("enableDiceAmountByName")] DiceTier diceTier;
        /// <summary>
        /// Switches between tier counting with diceTier and name counting with diceName and
        /// exactName; the inspector shows only the fields of the chosen mode.
        /// </summary>
        [SerializeField] bool enableDiceAmountByName;
        [SerializeField, ShowIf("enableDiceAmountByName")] string diceName;
        [SerializeField, ShowIf("enableDiceAmountByName")] bool exactName;
        [SerializeField, ShowIf("enableDiceAmountByName")] string exactNameID;
        [Header("Dice Amount")]
        [SerializeField] bool getDiceAmountOnlyFromHand;

        public DiceTier DiceTier { get => diceTier; }
        public bool ExactName { get => exactName; }
        public string ExactNameID { get => exactNameID; }
        public bool GetDiceAmountOnlyFromHand { get => getDiceAmountOnlyFromHand; }

        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            int diceAmount = 0;

            if (!enableDiceAmountByName)
            {
                Dictionary<string, int> diceAmountByType = ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceByTypeAmount(getDiceAmountOnlyFromHand);
                // The tier's ID must be a key in the returned dictionary, because the indexer
                // throws KeyNotFoundException otherwise.
                diceAmount = diceAmountByType[diceTier.DiceTierID];
            }
            else
                diceAmount = ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceByNameAmount(diceName, exactName);

            return diceAmount;
        }
    }
}
