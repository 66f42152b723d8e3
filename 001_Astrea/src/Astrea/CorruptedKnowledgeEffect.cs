/*
 * Enemy effect that inspects and rewrites dice. A face matches when its first action, or its
 * enabled second action, is a CorruptAction whose asset name lacks "AreaCorrupt". Rewriting swaps
 * each matching action for the configured area-corrupt action and sets its value to 1.
 * DiceHaveCorruptNotAreaCorruptAction reports whether TransformIntoAreaCorruptAction would change
 * anything.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using Utils;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CorruptedKnowledgeEffect", menuName = "Data/Battle/Effects/Enemy/CorruptedKnowledge Effect")]
    public class CorruptedKnowledgeEffect : Effect
    {
        [Header("Purify and Corrupt Actions")]
        [SerializeField] private CorruptAction areaCorruptAction;

        /// <summary>
        /// Returns true at the first matching face, and the second action counts only while
        /// EnableSecondAction is set. Example: a die whose only corrupt action sits in a disabled
        /// second slot returns false.
        /// </summary>
        public bool DiceHaveCorruptNotAreaCorruptAction(Dice dice)
        {
            for (int i = 0; i < dice.GetDiceFaces().Length; i++)
            {
                BattleAction action = dice.GetDiceFaces()[i].BattleAction;
                if (action is CorruptAction && !action.name.Contains("AreaCorrupt"))
                {
                    return true;
                }
                if (dice.GetDiceFaces()[i].EnableSecondAction && dice.GetDiceFaces()[i].SecondBattleAction is CorruptAction && !dice.GetDiceFaces()[i].SecondBattleAction.name.Contains("AreaCorrupt"))
                {
                    return true;
                }
            }
            return false;
        }

        public Dice TransformIntoAreaCorruptAction(Dice dice)
        {
            for (int i = 0; i < dice.GetDiceFaces().Length; i++)
            {
                BattleAction action = dice.GetDiceFaces()[i].BattleAction;
                if (action is CorruptAction && !action.name.Contains("AreaCorrupt"))
                {
                    // The old action value is discarded and becomes 1. The method returns the same
                    // Dice reference it was given.
                    dice.GetDiceFaces()[i].BattleAction = areaCorruptAction;
                    dice.GetDiceFaces()[i].ActionValue = 1;
                }
                if (dice.GetDiceFaces()[i].EnableSecondAction)
                {
                    BattleAction secondAction = dice.GetDiceFaces()[i].SecondBattleAction;
                    if (secondAction is CorruptAction && !secondAction.name.Contains("AreaCorrupt"))
                    {
                        dice.GetDiceFaces()[i].SecondBattleAction = areaCorruptAction;
                        dice.GetDiceFaces()[i].SecondActionValue = 1;
                    }
                }
            }
            return dice;
        }
    }
}
