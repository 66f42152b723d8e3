/*
 * Base for aura effects: the description is the inherited effect text, then a new line and a
 * localized note that the aura stays active.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AuraEffects", menuName = "Data/Battle/Effects/Enemy/AuraEffects")]
    public class AuraEffects : Effect
    {
        private const string auraEffectStayActiveID = "AuraEffectStayActive";

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return base.GetEffectDescription(amount, effectOwner) + "\n" + localizationManager.GetLocalizedString(auraEffectStayActiveID);
        }
    }
}
