/*
 * Start-of-battle omen that installs three delegates in the Hevelius handler. One only plays
 * feedback; the other two play feedback and activate the battle action with the barrier or
 * incorruptible light shield amount. Base setup runs after they are installed, and OmenRemoved
 * clears all three before the base teardown. The description formats both shield amounts as action
 * text, then appends the start-of-battle text and the battle-action description after a localized
 * space.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GlowingReactorOmenData", menuName = "Data/Battle/Omens System/Omen Data/Hevelius/GlowingReactor Omen Data")]
    public class GlowingReactorOmenData : OnStartOfBattleOmenData
    {
        [Header("Glowing Reactor")]
        [SerializeField] private int barrierLightShieldAmount = default;
        [SerializeField] private int incorruptibleLightShieldAmount = default;

        public override void Initialize(OmenInstance omenInstance)
        {
            // Each delegate captures omenInstance, so feedback plays on the instance given to this
            // Initialize.
            Action activateOmenAction = new Action(() =>
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();
            });
            ReferenceSingleton<HeveliusOmensHandler>.Instance.GlowingReactorOmenAction = activateOmenAction;
            ReferenceSingleton<HeveliusOmensHandler>.Instance.GlowingReactorBarrierLightShieldOmenAction = new Action(() =>
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();
                // Both shield delegates use the same battle action; only the amount differs.
                this.OmenLogic.ActivateOmen(this.BattleAction, barrierLightShieldAmount, null, null, CorruptionPurifyModifierEnum.NONE, false);
            });
            ReferenceSingleton<HeveliusOmensHandler>.Instance.GlowingReactorIncorruptibleLightShieldOmenAction = new Action(() =>
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();
                this.OmenLogic.ActivateOmen(this.BattleAction, incorruptibleLightShieldAmount, null, null, CorruptionPurifyModifierEnum.NONE, false);
            });
            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<HeveliusOmensHandler>.Instance.GlowingReactorOmenAction = null;
            ReferenceSingleton<HeveliusOmensHandler>.Instance.GlowingReactorIncorruptibleLightShieldOmenAction = null;
            ReferenceSingleton<HeveliusOmensHandler>.Instance.GlowingReactorBarrierLightShieldOmenAction = null;
            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
        {
            string startOfBattleLocalizedDescription = this.GetStartOfBattleLocalizedDescription();
            // Placeholder 0 gets the barrier shield text and placeholder 1 the incorruptible
            // shield text, each with its first letter lowercased so it reads mid-sentence.
            return Smart.Format(this.GetOmenRawLocalizedDescription(), this.BattleAction.GetActionDescription(barrierLightShieldAmount).LowercaseFirst(), this.BattleAction.GetActionDescription(incorruptibleLightShieldAmount).LowercaseFirst()) + "\n" + startOfBattleLocalizedDescription + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + this.GetOmenConvertedDescriptionBattleAction().LowercaseFirst();
        }
    }
}
