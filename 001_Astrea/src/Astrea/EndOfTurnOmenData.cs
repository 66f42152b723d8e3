/*
 * Base for omens that may act at the end of the player's turn. Initialize builds a check delegate
 * from the virtual GetOmenCheckActivationAction and registers it with
 * StartBattleStartEndTurnOmensHandler. Each time the check runs it queues a new delegate from the
 * abstract GetOmenAction. Subclasses override the check to add conditions and implement
 * GetOmenAction for the effect.
 */
using System;
using UnityEngine;

namespace Astrea
{
    public abstract class EndOfTurnOmenData : OmenData
    {
        /// <summary>
        /// Kept so OmenRemoved removes the same delegate instance that Initialize registered.
        /// </summary>
        protected Action omenCheckActivationAction;

        protected EndOfTurnOmenData() { }

        public override void Initialize(OmenInstance omenInstance)
        {
            omenCheckActivationAction = GetOmenCheckActivationAction(omenInstance);
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.EndOfTurnOmenCheckActivateActions.Add(omenCheckActivationAction);
        }

        protected virtual Action GetOmenCheckActivationAction(OmenInstance omenInstance)
        {
            return () =>
            {
                // GetOmenAction is called every time the check runs, so each turn queues a freshly
                // built delegate.
                ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.EndOfTurnOmenActions.Add(GetOmenAction(omenInstance));
            };
        }

        public abstract Action GetOmenAction(OmenInstance omenInstance);

        public override void OmenRemoved()
        {
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.EndOfTurnOmenCheckActivateActions.Remove(omenCheckActivationAction);
        }

        public string GetEndOfPlayerTurnLocalizedDescription()
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedAtTheEndOfYourTurn();
        }
    }
}
