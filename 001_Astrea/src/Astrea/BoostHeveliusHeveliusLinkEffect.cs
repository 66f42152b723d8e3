/*
 * Builds the boost link's description from four parts: the localized add-die text formatted with
 * the amount, the player boost effect's draw-phase purification discard text, the inherited
 * stay-active line and any appended text. The base class checks for this subtype and forwards none
 * of its lifecycle calls to the wrapped effect.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "BoostHeveliusHeveliusLinkEffect", menuName = "Data/Battle/Effects/Hevelius/BoostHeveliusHeveliusLink Effect")]
    public class BoostHeveliusHeveliusLinkEffect : HeveliusHeveliusLinkEffect
    {
        [SerializeField] PlayerEffectsList playerEffectsList;
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return UnityEngine.Localization.SmartFormat.Smart.Format(localizationManager.GetLocalizedAddDie(), amount) +
                playerEffectsList.PlayerBoostEffect.GetDieDiscardedDuringDrawPhasePurificationDescription() +
                GetEffectStayActiveDescription() + 
                AppendedDescription();
        }
    }
}
