/*
 * Editor-created asset holding two read-only settings for normal dice rewards: whether rewards are
 * percent based, and the percentage for character-specific dice, defaulting to on and 0.
 */
using UnityEngine;
using NaughtyAttributes;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DiceRewardSettings", menuName = "Data/DiceRewardSettings")]
    public class DiceRewardSettings : ScriptableObject
    {
        [Header("Normal Dice Reward")]
        [SerializeField] bool percentBasedDiceReward = true;
        [SerializeField, ShowIf("percentBasedDiceReward")] int specificCharDicePercentage = 0;

        public bool PercentBasedDiceReward { get => percentBasedDiceReward; }
        public int SpecificCharDicePercentage { get => specificCharDicePercentage; }

    }
}
