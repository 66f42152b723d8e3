/*
 * Supplies the times count for a SharkRuptureAction preview as the player's current corruption, as
 * reported by the action. The amountModified argument is not read.
 */
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SharkRupturePreviewDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PreviewDescription/Cellarius/SharkRupturePreviewDescription", order = 0)]
    public class SharkRupturePreviewDescription : PreviewDescription
    {
        public override int GetTimesPreviewAmount(string amountModified, BattleAction battleAction)
        {
            return (battleAction as SharkRuptureAction).GetPlayerCurrentCorruption();
        }
    }
}
