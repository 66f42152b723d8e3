/*
 * Converts the variable amount from a percentage into a fraction for the shared manager, e.g. 25
 * becomes 0.25.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "MonstrousVitalityRunModifier", menuName = "Data/RunModifiers/MonstrousVitalityRunModifier", order = 0)]
    public class MonstrousVitalityRunModifier : RunModifier
    {
        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.MonstrousVitalityRunModifierAmount = runModifierVariableAmount / 100f;
        }
    }
}
