/*
 * When initialized, installs a manager delegate that takes an omen and returns that omen's
 * DrawAdditionalDieOmen.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "DicelessAnomalyRunModifier", menuName = "Data/RunModifiers/DicelessAnomalyRunModifier", order = 0)]
    public class DicelessAnomalyRunModifier : RunModifier
    {
        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.DicelessAnomalyRunModifierAction = (omen) => omen.DrawAdditionalDieOmen;
        }
    }
}
