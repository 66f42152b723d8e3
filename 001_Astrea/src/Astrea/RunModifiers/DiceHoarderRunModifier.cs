/*
 * Only turns on the DiceHoarderRunModifierActive flag on RunModifiersManager.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "DiceHoarderRunModifier", menuName = "Data/RunModifiers/DiceHoarderRunModifier", order = 0)]
    public class DiceHoarderRunModifier : RunModifier
    {
        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.DiceHoarderRunModifierActive = true;
        }
    }
}
