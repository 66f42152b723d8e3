/*
 * Changes no game state on cast; it only spawns its VFX at the source position and plays its
 * sound.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "MissAction", menuName = "Data/Battle/Battle Actions/Purification Actions/Miss Action")]
    public class MissAction : BattleAction
    {
        public override void Cast(GameObject source)
        {
            SpawnVFX(GetVFXOwnerPosition(source), 3f);
            PlaySFX();
        }
    }
}
