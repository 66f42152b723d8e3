/*
 * Gives the incorruptible effect a description that fills its localized text with the
 * until-start-of-your-next-turn phrase and then adds the appended description, ignoring the
 * amount.
 */
using Astrea;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "IncorruptibleEffect", menuName = "Data/Battle/Effects/Incorruptible Effect")]
    public class IncorruptibleEffect : Effect
    {
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return Smart.Format(GetLocalizedDescription(),
                   localizationManager.GetLocalizedUntilStartOfYourNextTurn()) +
                   AppendedDescription();
        }
    }
}
