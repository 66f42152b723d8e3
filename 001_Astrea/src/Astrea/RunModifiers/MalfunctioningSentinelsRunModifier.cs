/*
 * Sets the malfunctioning sentinels flag in the shared run modifier manager on Initialize; the
 * other code reads that flag.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "MalfunctioningSentinelsRunModifier", menuName = "Data/RunModifiers/MalfunctioningSentinelsRunModifier", order = 0)]
    public class MalfunctioningSentinelsRunModifier : RunModifier
    {
        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.MalfunctioningSentinelsRunModifierActive = true;
        }
    }
}
