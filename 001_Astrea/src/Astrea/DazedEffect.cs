/*
 * Inspects and rewrites a die's faces for purify and corrupt actions that aren't random variants.
 * An action counts as random when its asset name contains "RandomPurify" or "RandomCorrupt". The
 * check returns true at the first non-random primary or enabled secondary action. The transform
 * swaps each such action for the configured random purify or random corrupt action, edits the die
 * in place and returns the same die.
 */
using System;
using Astrea.BattleActions;
using UnityEngine;
using Astrea;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DazedEffect", menuName = "Data/Battle/Effects/Enemy/Dazed Effect")]
    public class DazedEffect : Effect
    {
        [Header("Purify and Corrupt Actions")]
        [SerializeField] private PurifyAction randomPurifyAction;
        [SerializeField] private CorruptAction randomCorruptAction;

        /// <summary>
        /// Example: a face whose primary is a purify asset named "Purify" returns true at once. A
        /// die whose purify faces are all named with "RandomPurify", and which has no plain corrupt
        /// actions, returns false.
        /// </summary>
        public bool DiceHavePurifyCorruptNotRandomAction(Dice dice)
        {
            for (int i = 0; i < dice.GetDiceFaces(false).Length; i++)
            {
                BattleAction diceFaceBattleAction = dice.GetDiceFaces(false)[i].BattleAction;

                if ((diceFaceBattleAction is PurifyAction && !diceFaceBattleAction.name.Contains("RandomPurify"))
                    || (diceFaceBattleAction is CorruptAction && !diceFaceBattleAction.name.Contains("RandomCorrupt")))
                {
                    return true;
                }
                // Secondary actions count only when enabled, so a disabled second slot never makes
                // this true.
                if (dice.GetDiceFaces(false)[i].EnableSecondAction)
                {
                    BattleAction secondBattleAction = dice.GetDiceFaces(false)[i].SecondBattleAction;

                    if ((secondBattleAction is PurifyAction && !secondBattleAction.name.Contains("RandomPurify"))
                        || (secondBattleAction is CorruptAction && !secondBattleAction.name.Contains("RandomCorrupt")))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Action values are left as they are; only the action references change.
        /// </summary>
        public Dice TransformIntoRandomPurifyCorruptAction(Dice dice)
        {
            
            for (int i = 0; i < dice.GetDiceFaces(false).Length; i++)
            {
                BattleAction diceFaceBattleAction = dice.GetDiceFaces(false)[i].BattleAction;
           
                if (diceFaceBattleAction is PurifyAction 
                    && !diceFaceBattleAction.name.Contains("RandomPurify"))
                {
                    diceFaceBattleAction = randomPurifyAction;
                }
                else if (diceFaceBattleAction is CorruptAction
                    && !diceFaceBattleAction.name.Contains("RandomCorrupt"))
                {
                    diceFaceBattleAction = randomCorruptAction;
                }

                // Written back on every face, including faces whose action was kept.
                dice.GetDiceFaces(false)[i].BattleAction = diceFaceBattleAction;

                if (dice.GetDiceFaces(false)[i].EnableSecondAction)
                {
                    BattleAction secondBattleAction = dice.GetDiceFaces(false)[i].SecondBattleAction;
                    if (secondBattleAction is PurifyAction
                        && !secondBattleAction.name.Contains("RandomPurify"))
                    {
                        secondBattleAction = randomPurifyAction;
                    }
                    else if (secondBattleAction is CorruptAction
                        && !secondBattleAction.name.Contains("RandomCorrupt"))
                    {
                        secondBattleAction = randomCorruptAction;
                    }
                    dice.GetDiceFaces(false)[i].SecondBattleAction = secondBattleAction;
                }
            }
            return dice;
        }
    }
}
