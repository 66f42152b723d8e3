/*
 * Gives the omen's battle action once per die left in the player's hand at end of turn. It works
 * in two steps through StartBattleStartEndTurnOmensHandler: a check delegate in the end-of-turn
 * check list looks at the hand and, if it is not empty, queues the effect delegate into the
 * end-of-turn action list. The effect reads the hand size again when it runs. OmenRemoved removes
 * only the check delegate.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(menuName = "Data/Battle/Omens System/Omen Data/Any/AnomalyTenOmenData", fileName = "AnomalyTenOmenData")]
    public class AnomalyTenOmenData : OmenData
    {
        protected Action omenAction;
        protected Action omenCheckActivationAction;
    
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = () =>
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();

                // The hand is counted when the effect runs, not when the check queued it, so a
                // hand that changes in between changes the result.
                var diceInHandAmount = ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount();

                // With ActionValue 2 and 3 dice in hand the action gets 6.
                OmenLogic.ActivateOmen(BattleAction, ActionValue * diceInHandAmount);
            };

            omenCheckActivationAction = () =>
            {
                // An empty hand queues nothing for this turn, so no feedback plays for a
                // zero-value effect.
                if(ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount() == 0)
                {
                    return;
                }

                // The same delegate instance can be added once per turn the check passes, so the
                // handler is expected to consume the list each turn.
                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.EndOfTurnOmenActions.Add(omenAction);
            };

            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.EndOfTurnOmenCheckActivateActions.Add(omenCheckActivationAction);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.EndOfTurnOmenCheckActivateActions.Remove(omenCheckActivationAction);
        }

        public override string OmenConvertedDescription()
        {
            var localizedEndTurnRemainDiceChant = localizationManager.GetLocalizedEndTurnRemainDiceChantText();
            
            // The base text's last character is removed before it goes into the chant template
            // with the end-of-turn phrase.
            var localizedStringWithoutLastChar = base.OmenConvertedDescription().RemoveLast();

            return Smart.Format(localizedEndTurnRemainDiceChant,
                localizationManager.GetLocalizedAtTheEndOfYourTurn(), localizedStringWithoutLastChar);
        }

    }
}
