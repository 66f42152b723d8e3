/*
 * Effect asset that, when activated, sends a purify action through the omen logic with the effect
 * amount. Its description inserts that action's lowercased description into the localized
 * "whenever you play a virtue" template.
 */
using Astrea.BattleActions;
using UnityEngine;
using SmartFormat = UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ApexInstinctEffect", menuName = "Data/Battle/Effects/Cellarius/ApexInstinct Effect")]
    public class ApexInstinctEffect : Effect
    {
        [Header("Apex Instinct Influence")]
        [SerializeField]
        private PurifyAction purifyAction;
        [SerializeField]
        private OmenLogic omenLogic;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return SmartFormat.Smart.Format(localizationManager.GetLocalizedWheneverPlayAVirtue(),
                purifyAction.GetActionDescription(amount).LowercaseFirst());
        }

        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            // The amount goes to the omen and is also returned unchanged, so activation never
            // alters the stacked value.
            omenLogic.ActivateOmen(purifyAction, amount);
            return amount;
        }
    }
}
