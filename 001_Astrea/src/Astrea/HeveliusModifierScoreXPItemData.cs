/*
 * Scales a score-XP item's base value by a configured multiplier when the run's current character
 * is the referenced character, and otherwise leaves it unchanged.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HeveliusModifierScoreXPItemData", menuName = "Data/ScoreXP/HeveliusModifierScoreXPItemData", order = 0)]
    public class HeveliusModifierScoreXPItemData : ScoreXPItemData
    {
        [SerializeField] private Character hevelius;
        [SerializeField] private float multiplier;

        public override int GetScoreXPItemValue()
        {
            // The int cast truncates the product, so a base of 5 with a multiplier of 1.5 yields
            // 7.
            return (int)(base.GetScoreXPItemValue() * (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter == hevelius ? multiplier : 1f));
        }
    }
}
