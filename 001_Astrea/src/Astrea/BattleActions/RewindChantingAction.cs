/*
 * Chanting action that, before being cast, sets the player's SandsOfTime extra chance to 100
 * through PlayerEffects.
 */
namespace Astrea.BattleActions
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "RewindChantingAction", menuName = "Data/Battle/Battle Actions/Sothis/RewindChanting Action")]
    public class RewindChantingAction : ChantingAction
    {
        public override void BeforeActionCasted()
        {
            ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().SetSandsOfTimeExtraChance(100);
        }
    }
}
