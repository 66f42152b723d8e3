/*
 * Enemy effect that rewrites a die's faces. Purify actions become their reverse conversion, and
 * corrupt actions become their conversion only when convertBothPurifyAndCorrupt is set. Each
 * face's primary action is processed, and its second action too where the face enables one. When
 * dontConvertHexDie is on, a die whose tier equals hexDieDiceTier is returned untouched.
 */
using NaughtyAttributes;
using UnityEngine;
using BattleActions = Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "CorruptedConvertEffect", menuName = "Data/Battle/Effects/Enemy/CorruptedConvert Effect")]
    public class CorruptedConvertEffect : Effect
    {
        [Header("Battle Action List")]
        [SerializeField]
        private BattleActions.ConvertAction convertAction;
        [SerializeField]
        private bool convertBothPurifyAndCorrupt;
        [SerializeField]
        private bool dontConvertHexDie;
        /// <summary>
        /// Shown in the inspector only when dontConvertHexDie is ticked, and read only in that
        /// case.
        /// </summary>
        [SerializeField]
        [ShowIf(nameof(dontConvertHexDie))]
        private DiceTier hexDieDiceTier;

        /// <summary>
        /// Writes the converted actions back through GetDiceFaces(false) and returns the die it was
        /// given.
        /// </summary>
        public Dice ConvertCorruptPurifyIntoOppositeAction(Dice dice)
        {
            if (dontConvertHexDie && dice.DiceTier == hexDieDiceTier)
            {
                return dice;
            }
            for (var faceIndex = 0; faceIndex < dice.GetDiceFaces(false).Length; faceIndex++)
            {
                var action = dice.GetDiceFaces(false)[faceIndex].BattleAction;
                // Purify is checked first, so the corrupt branch only sees non-purify faces. Any
                // other action type is written back unchanged.
                if (action is BattleActions.PurifyAction)
                {
                    action = convertAction.GetConvertedBattleActionReverse(action);
                }
                else if (action is BattleActions.CorruptAction && convertBothPurifyAndCorrupt)
                {
                    action = convertAction.GetConvertedBattleAction(action);
                }
                dice.GetDiceFaces(false)[faceIndex].BattleAction = action;
                // The second action is touched only when the face enables it, and it follows the
                // same rules as the primary one.
                if (dice.GetDiceFaces(false)[faceIndex].EnableSecondAction)
                {
                    var secondAction = dice.GetDiceFaces(false)[faceIndex].SecondBattleAction;
                    if (secondAction is BattleActions.PurifyAction)
                    {
                        secondAction = convertAction.GetConvertedBattleActionReverse(secondAction);
                    }
                    else if (secondAction is BattleActions.CorruptAction && convertBothPurifyAndCorrupt)
                    {
                        secondAction = convertAction.GetConvertedBattleAction(secondAction);
                    }
                    dice.GetDiceFaces(false)[faceIndex].SecondBattleAction = secondAction;
                }
            }
            return dice;
        }
    }
}
