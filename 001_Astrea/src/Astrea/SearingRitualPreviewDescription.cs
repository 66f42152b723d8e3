/*
 * Gives the preview number for SearingRitualAction from the action's own relief amount, ignoring
 * amountModified.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SearingRitualPreviewDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PreviewDescription/Sothis/SearingRitualPreviewDescription", order = 0)]
    public class SearingRitualPreviewDescription : PreviewDescription
    {
        public override int GetPreviewAmount(string amountModified, BattleAction battleAction)
        {
            return (battleAction as SearingRitualAction).GetReliefAmount();
        }
    }
}
