/*
 * Sets the goddess trickery flag in the shared run modifier manager on Initialize; the other code
 * reads that flag.
 */
using GalreNia.ObjectManagement;
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "GoddessTrickeryRunModifier", menuName = "Data/RunModifiers/GoddessTrickeryRunModifier", order = 0)]
    public class GoddessTrickeryRunModifier : RunModifier
    {
        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.GoddessTrickeryRunModifierActive = true;
        }
    }
}
