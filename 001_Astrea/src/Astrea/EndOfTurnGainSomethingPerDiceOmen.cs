/*
 * Grants the omen's action once per die left in hand at the end of the player's turn, and serves
 * as the base of PerpetualClockOmenData. A check delegate in the end-of-turn check list skips
 * empty hands. Otherwise it hands the effect to StartBattleStartEndTurnOmensHandler: into the
 * end-of-turn list for this class, or into the single PerpetualClockReceiveCorruptionOmenAction
 * slot when the runtime type is PerpetualClockOmenData. The effect multiplies ActionValue by the
 * hand size read when it runs.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(menuName = "Data/Battle/Omens System/Omen Data/Any/EndOfTurnGainSomethingPerDiceOmen", fileName = "EndOfTurnGainSomethingPerDiceOmen")]
    public class EndOfTurnGainSomethingPerDiceOmen : OmenData
    {
        protected Action omenAction;
        protected Action omenCheckActivationAction;
    
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = () =>
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();
                
                var diceInHandAmount = ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount();
                
                // With ActionValue 1 and 4 dice the action gets 4. Only the PerpetualClockOmenData
                // subtype passes CANTBEINCREASEDCORRUPTION; any other subtype passes NONE.
                OmenLogic.ActivateOmen(BattleAction, ActionValue * diceInHandAmount, null, null, this is PerpetualClockOmenData? CorruptionPurifyModifierEnum.CANTBEINCREASEDCORRUPTION : CorruptionPurifyModifierEnum.NONE);
            };

            omenCheckActivationAction = () =>
            {
                // An empty hand queues nothing, so no feedback plays for a zero-value effect.
                if(ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount() == 0)
                {
                    return;
                }

                if(this is PerpetualClockOmenData)
                {
                    // The slot is assigned rather than added to, so only one perpetual clock
                    // effect is held there at a time.
                    ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.PerpetualClockReceiveCorruptionOmenAction = omenAction;
                }
                else
                {
                    ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.EndOfTurnOmenActions.Add(omenAction);
                }
            };

            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.EndOfTurnOmenCheckActivateActions.Add(omenCheckActivationAction);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.EndOfTurnOmenCheckActivateActions.Remove(omenCheckActivationAction);
        }

        public override string OmenConvertedDescription()
        {
            return Smart.Format(localizationManager.GetLocalizedEndTurnRemainDiceChantText(),
                localizationManager.GetLocalizedAtTheEndOfYourTurn(),
                base.OmenConvertedDescription().RemoveLastIfNotJapaneseNorKoreanNorTraditionalChinese());
        }
    }
}
