/*
 * When initialized, installs a manager action that strips from a given dice list every die whose
 * DiceHasKeepChangesFlag is true.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "CursedForgingRunModifier", menuName = "Data/RunModifiers/CursedForgingRunModifier", order = 0)]
    public class CursedForgingRunModifier : RunModifier
    {
        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.CursedForgingRunModifierAction = (dice) =>
            {
                // RemoveAll edits the passed list in place instead of returning a filtered copy.
                dice.RemoveAll(item => item.DiceHasKeepChangesFlag());
            };
        }
    }
}
