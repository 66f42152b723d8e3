/*
 * Supplies the preview number for the astrium-based effect action. It passes true to the action's
 * GetEffectAmount and ignores amountModified.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GainEffectBasedOnAstriumPreviewDescription", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/PreviewDescription/Orion/GainEffectBasedOnAstriumPreviewDescription", order = 0)]
    public class GainEffectBasedOnAstriumPreviewDescription : PreviewDescription
    {
        public override int GetPreviewAmount(string amountModified, BattleAction battleAction)
        {
            GainEffectBasedOnAstriumAction action = battleAction as GainEffectBasedOnAstriumAction;
            return action.GetEffectAmount(true);
        }
    }
}
