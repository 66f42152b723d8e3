/*
 * Adds the player to the target list through the input manager.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PlayerTargetEnum", menuName = "Data/Battle/Enums/Target/Player Target Enum")]
    public class PlayerTargetEnum : TargetEnum
    {
        public override void PopulateTargetInstanceLists()
        {
            inputManager.AddPlayerToTargetList();
        }
    }
}
