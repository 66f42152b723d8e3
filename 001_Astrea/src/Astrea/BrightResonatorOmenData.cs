/*
 * An omen with two triggers, both of which purify corruption scaled by the player's Light Shield
 * count. Initialize sets a start-of-turn action on the shared handler. It also adds an end-of-turn
 * check that sets a separate end-of-turn action, but only when at least one shield is active. Both
 * actions call the local PurifyCorruption function, which reads the shield count again when it
 * runs. The description lists the start-of-turn part first and the end-of-turn part second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using GalreNia.Variables;
using GalreNia.Utils;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BrightResonatorOmenData", menuName = "Data/Battle/Omens System/Omen Data/Hevelius/BrightResonator Omen Data")]
    public class BrightResonatorOmenData : OmenData
    {
        [Header("OnStartOfTurn Omen")]
        [SerializeField] GameObjectReference playerGameObjectReference;
        [SerializeField] LightShieldEffect lightShieldEffect;
        /// <summary>
        /// This is the per-shield amount for the end-of-turn trigger only. The start-of-turn
        /// trigger uses ActionValue instead.
        /// </summary>
        [SerializeField] int endOfTurnPurificationAmount = 1;
        
        /// <summary>
        /// The delegate is kept in a field so that OmenRemoved can remove this same instance from
        /// the handler's check list.
        /// </summary>
        Action omenCheckActivationAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            Action omenActionStartOfTurn = () =>
            {
                PurifyCorruption(true);
            };
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.BrightResonatorOmenAction = omenActionStartOfTurn;

            omenCheckActivationAction = () =>
            {
                var lightShieldCount = playerGameObjectReference.value.GetComponent<UnitEffects>().IsEffectActiveGetAmount(lightShieldEffect);
                // With zero shields the check returns before the end-of-turn action is assigned,
                // so this check sets nothing that turn.
                if (lightShieldCount == 0)
                {
                    return;
                }
                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.BrightResonatorEndOfTurnOmenAction = () =>
                {
                    PurifyCorruption(false); 
                };
            };
            
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.EndOfTurnOmenCheckActivateActions.Add(omenCheckActivationAction);

            // This local function captures omenInstance. It reads the shield count when it fires,
            // not when the check ran, so shields gained or lost in between change the result.
            void PurifyCorruption(bool startOfTurnActivation)
            {
                int lightShieldCount = playerGameObjectReference.value.GetComponent<UnitEffects>().IsEffectActiveGetAmount(lightShieldEffect);
                if (lightShieldCount > 0)
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    // The amount is the shield count times the per-trigger value. For example, 3
                    // shields with ActionValue 2 at the start of the turn purify 6. At the end of
                    // the turn, 3 shields with the default value of 1 purify 3.
                    OmenLogic.ActivateOmen(BattleAction, lightShieldCount * (startOfTurnActivation ? ActionValue : endOfTurnPurificationAmount), null, null, CorruptionPurifyModifierEnum.NONE, true);
                }
            }
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.BrightResonatorOmenAction = null;
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.EndOfTurnOmenCheckActivateActions.Remove(omenCheckActivationAction);
        }
        
        public override string OmenConvertedDescription()
        {
            var startOfTurnDescription = localizationManager.GetLocalizedAtTheStartOfYourTurn(false);
            var endOfTurnDescription = localizationManager.GetLocalizedAtTheEndOfYourTurn(false);
            var endOfTurnLocalizedSpace = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace();
            var actionDescription = BattleAction.GetActionDescription(endOfTurnPurificationAmount);
            var commonOmenText = base.OmenConvertedDescription();
            // The text is built in this order: the start-of-turn phrase, a space, the base omen
            // text, a newline, the end-of-turn phrase, a space, and the action description for
            // endOfTurnPurificationAmount.
            return startOfTurnDescription + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + commonOmenText + "\n" + endOfTurnDescription + endOfTurnLocalizedSpace + actionDescription;
        }
    }
}
