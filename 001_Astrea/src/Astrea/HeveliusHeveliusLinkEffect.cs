/*
 * Wraps another link effect and forwards initialize, increase, decrease, both activate calls and
 * removal to it. When this instance is the boost subtype, it forwards nothing. Both activate
 * methods ignore the wrapped result and return the amount unchanged. The description is the
 * wrapped effect's text, a localized stay-active line and any appended text. After initialize and
 * every increase, an achievement is unlocked once the fusion beam's link amount reaches twice its
 * target amount.
 */
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HeveliusHeveliusLinkEffect", menuName = "Data/Battle/Effects/Hevelius/HeveliusHeveliusLink Effect")]
    public class HeveliusHeveliusLinkEffect : Effect
    {
        private const string linkEffectStayActiveID = "LinkEffectStayActive";

        [Header("Link Effect")]
        [SerializeField] private Effect heveliusLinkEffect;

        [Header("Achievement")]
        [SerializeField] private AchievementData mechanicIntegrationAchievementData;
        [SerializeField] private LacertianBeamAction fusionBeamAction;

        public Effect HeveliusLinkEffect { get => heveliusLinkEffect;}

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return heveliusLinkEffect.GetEffectDescription(amount) + 
                GetEffectStayActiveDescription() + 
                AppendedDescription();
        }

        /// <summary>
        /// Protected so the boost subtype can reuse the stay-active line in its own description.
        /// </summary>
        protected string GetEffectStayActiveDescription()
        {
            return "\n" + localizationManager.GetLocalizedString(linkEffectStayActiveID);
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            if (!(this is BoostHeveliusHeveliusLinkEffect))
            {
                heveliusLinkEffect.Initialize(effectAmount, effectOwner, source) ;
            }
            CheckMechanicIntegrationAchievement();
        }

        private void CheckMechanicIntegrationAchievement()
        {
            // Example: with a target of 5, a link amount of 10 or more unlocks it; an already
            // unlocked achievement is skipped.
            if (!mechanicIntegrationAchievementData.IsUnlocked()
                && fusionBeamAction.GetLinkAmount() >= mechanicIntegrationAchievementData.AchievementVariableAmount * 2)
            {
                mechanicIntegrationAchievementData.Unlock();
            }
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            if (!(this is BoostHeveliusHeveliusLinkEffect))
            {
                heveliusLinkEffect.EffectIncreased(effectAmount, effectOwner, source);
            }
            CheckMechanicIntegrationAchievement();
        }

        /// <summary>
        /// Decrease, activation and removal do not recheck the achievement, unlike initialize and
        /// increase.
        /// </summary>
        public override void EffectDecreased(int effectAmount, GameObject effectOwner)
        {
            if (!(this is BoostHeveliusHeveliusLinkEffect))
            {
                heveliusLinkEffect.EffectDecreased(effectAmount, effectOwner);
            }
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            if (!(this is BoostHeveliusHeveliusLinkEffect))
            {
                heveliusLinkEffect.ActivateEffect(effectAmount, effectOwner);
            }
            return effectAmount;
        }

        public override int ActivateEffectWithSource(int effectAmount, GameObject effectOwner, GameObject source)
        {
            if (!(this is BoostHeveliusHeveliusLinkEffect))
            {
                heveliusLinkEffect.ActivateEffectWithSource(effectAmount, effectOwner, source);
            }
            return effectAmount;
        }

        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            if (!(this is BoostHeveliusHeveliusLinkEffect))
            {
                heveliusLinkEffect.RemoveEffect(effectAmount, effectOwner);
            }
        }
    }
}
