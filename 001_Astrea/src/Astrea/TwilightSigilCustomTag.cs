/*
 * Fills the creature-with-effect template with the tag name, the purify/corrupt name and the base
 * class tag description as the third argument.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "TwilightSigilCustomTag", menuName = "Data/Battle/Battle Actions/Tags/TwilightSigilCustomTag", order = 0)]
    public class TwilightSigilCustomTag : CreatureWithEffectCustomTag
    {
        public override string GetTagDescription()
        {
            return Smart.Format(GetCreatureWithEffectDescription(), GetTagName(), GetPurifyCorruptName(), base.GetTagDescription());
        }
    }
}
