/*
 * Supplies the times count for a SandstormAction preview directly from its SoulHeatCounter. The
 * amountModified argument is not read.
 */
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SandstormPreviewDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PreviewDescription/Sothis/SandstormPreviewDescription", order = 0)]
    public class SandstormPreviewDescription : PreviewDescription
    {
        public override int GetTimesPreviewAmount(string amountModified, BattleAction battleAction)
        {
            return (battleAction as SandstormAction).SoulHeatCounter;
        }
    }
}
