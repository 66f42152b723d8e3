/*
 * Switches on the Astrea's heart flag in the shared manager, and builds its description from two
 * localized strings joined by a line break.
 */
using GalreNia.ObjectManagement;
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "GoddessShowdownRunModifier", menuName = "Data/RunModifiers/GoddessShowdownRunModifier", order = 0)]
    public class GoddessShowdownRunModifier : RunModifier
    {
        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.AstreasHeartActive = true;
        }
        public override string GetLocalizedDescription()
        {
            return localizationManager.GetLocalizedString("HeartGate_D") + "\n" + localizationManager.GetLocalizedString("AstreaMap_D");
        }
    }
}
