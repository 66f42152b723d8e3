/*
 * Gives the preview number for sands-of-time-based actions by letting the action compute its
 * amount from the stripped value in amountModified.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GainSandsOfTimePreviewDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PreviewDescription/Sothis/GainSandsOfTimePreviewDescription", order = 0)]
    public class GainSandsOfTimePreviewDescription : PreviewDescription
    {
        public override int GetPreviewAmount(string amountModified, BattleAction battleAction)
        {
            return (battleAction as GainSandsOfTimeBasedAction).GetSandsOfTimeAmount(GetAmountWithoutEquation(amountModified));
        }
    }
}
