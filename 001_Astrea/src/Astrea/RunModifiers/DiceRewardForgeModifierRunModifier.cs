/*
 * Hands its serialized forge modifier to one of two RunModifiersManager fields, chosen by the
 * serialized type, so one class can back two different run modifiers.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "DiceRewardForgeModifierRunModifier", menuName = "Data/RunModifiers/DiceRewardForgeModifierRunModifier", order = 0)]
    public class DiceRewardForgeModifierRunModifier : RunModifier
    {
        [Header("Specifics")]
        [SerializeField] protected DiceRewardForgeModifier diceRewardForgeModifier;

        [SerializeField] private DiceRewardForgeModifierRunModifierType diceRewardForgeModifierRunModifierType;

        /// <summary>
        /// Each value maps to exactly one manager field in Initialize.
        /// </summary>
        public enum DiceRewardForgeModifierRunModifierType
        {
            FATALJIX,
            DICESMITHFEVER,
        }

        public override void Initialize()
        {
            // Only the field that matches the type is written, and the other field keeps whatever
            // it held; the switch has no default, so any other value writes nothing.
            switch (diceRewardForgeModifierRunModifierType)
            {
                case DiceRewardForgeModifierRunModifierType.FATALJIX:
                    ReferenceSingleton<RunModifiersManager>.Instance.FatalJinxDiceRewardForgeModifier = diceRewardForgeModifier;
                    break;
                case DiceRewardForgeModifierRunModifierType.DICESMITHFEVER:
                    ReferenceSingleton<RunModifiersManager>.Instance.DicesmithFeverDiceRewardForgeModifier = diceRewardForgeModifier;
                    break;
            }
        }
    }
}
