/*
 * Supplies the times count shown in a LacertianBeamAction preview straight from the action's
 * GetLinkAmount. The amountModified argument is not read.
 */
using Astrea.BattleActions;
using GalreNia.DataManagement;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "LacertianBeamPreviewDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PreviewDescription/Hevelius/LacertianBeamPreviewDescription", order = 0)]
    public class LacertianBeamPreviewDescription : PreviewDescription
    {
        public override int GetTimesPreviewAmount(string amountModified, BattleAction battleAction)
        {
            return (battleAction as LacertianBeamAction).GetLinkAmount();
        }
    }
}
