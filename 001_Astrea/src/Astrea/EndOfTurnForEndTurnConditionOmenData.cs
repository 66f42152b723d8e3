/*
 * Serves as the end-of-turn helper for an end-turn condition omen, which passes itself in through
 * one of the InitializeExternal overloads. At the check step it queues an end-of-turn action only
 * while the owner's AlreadyUsed is false, so an owner whose condition event already fired that
 * turn gets nothing queued. The queued action calls back into the owner's ActivateBattleAction.
 * The dice-tier owner is checked first, and the plain owner is used otherwise, so one of the two
 * overloads must have run before either action executes.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EndOfTurnForEndTurnConditionOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/EndOfTurnForEndTurnConditionOmenData")]
    public class EndOfTurnForEndTurnConditionOmenData : EndOfTurnOmenData
    {
        /// <summary>
        /// NonSerialized because the owner is set at runtime and must not be saved into the asset.
        /// </summary>
        [System.NonSerialized] EndTurnConditionSpecificDiceTierOmenData endTurnConditionSpecificDiceTierOmenData;
        [System.NonSerialized] EndTurnConditionOmenData endTurnConditionOmenData;

        public void InitializeExternal(EndTurnConditionSpecificDiceTierOmenData endTurnConditionSpecificDiceTierOmenData)
        {
            this.endTurnConditionSpecificDiceTierOmenData = endTurnConditionSpecificDiceTierOmenData;
        }

        public void InitializeExternal(EndTurnConditionOmenData endTurnConditionOmenData)
        {
            this.endTurnConditionOmenData = endTurnConditionOmenData;
        }

        /// <summary>
        /// Each run queues a fresh delegate, so a new end-of-turn action is queued every time the
        /// check runs while the owner is unused.
        /// </summary>
        protected override System.Action GetOmenCheckActivationAction(OmenInstance omenInstance)
        {
            return () =>
            {
                if (endTurnConditionSpecificDiceTierOmenData != null)
                {
                    if (!endTurnConditionSpecificDiceTierOmenData.AlreadyUsed)
                    {
                        ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.EndOfTurnOmenActions.Add(GetOmenAction(omenInstance));
                    }
                }
                else
                {
                    if (!endTurnConditionOmenData.AlreadyUsed)
                    {
                        ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.EndOfTurnOmenActions.Add(GetOmenAction(omenInstance));
                    }
                }
            };
        }

        /// <summary>
        /// Holds no logic of its own; the delay, the feedback and the battle action all come from
        /// the owner's ActivateBattleAction.
        /// </summary>
        public override System.Action GetOmenAction(OmenInstance omenInstance)
        {

            return () =>
            {
                if (endTurnConditionSpecificDiceTierOmenData != null)
                {
                    endTurnConditionSpecificDiceTierOmenData.ActivateBattleAction();
                }
                else
                {
                    endTurnConditionOmenData.ActivateBattleAction();
                }
            };
        }
    }
}
