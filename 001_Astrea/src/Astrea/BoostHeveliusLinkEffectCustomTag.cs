/*
 * Produces a tag description that shows the add-die text with X in place of a number, followed by
 * the player boost effect's draw-phase purification discard text.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "BoostHeveliusLinkEffectCustomTag", menuName = "Data/Battle/Battle Actions/Tags/BoostHeveliusLinkEffectCustomTag", order = 0)]
    public class BoostHeveliusLinkEffectCustomTag : Tag
    {
        [SerializeField] PlayerEffectsList playerEffectsList;
        public override string GetTagDescription()
        {
            // The placeholder number is formatted in and then swapped textually for the localized
            // X, which works only while the formatted text keeps those digits intact.
            return UnityEngine.Localization.SmartFormat.Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedAddDie(), 999999999).Replace("999999999", ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedX())
                + playerEffectsList.PlayerBoostEffect.GetDieDiscardedDuringDrawPhasePurificationDescription();
        }
    }
}
