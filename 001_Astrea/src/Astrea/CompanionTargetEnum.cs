/*
 * Adds companions to the target list through the input manager.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CompanionTargetEnum", menuName = "Data/Battle/Enums/Target/Companion Target Enum")]
    public class CompanionTargetEnum : TargetEnum
    {
        public override void PopulateTargetInstanceLists()
        {
            inputManager.AddCompanionToTargetInstanceList();
        }
    }
}
