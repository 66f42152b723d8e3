/*
 * Sets the manager's star shower entry to true on Initialize; the other code reads that setting.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "StarShowerRunModifier", menuName = "Data/RunModifiers/StarShowerRunModifier", order = 0)]
    public class StarShowerRunModifier : RunModifier
    {
        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.StarShowerRunModifier = true;
        }
    }
}
