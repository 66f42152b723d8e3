/*
 * Batches dodge-triggered draws during the player's turn. Each activation counts while it is the
 * player's turn and no end-turn activations are pending, and it increments drawAmount. The first
 * one also enqueues a coroutine and switches to the actions queue state. When it runs, the
 * coroutine fires the draw action through the omen logic with the accumulated count and resets it,
 * unless every enemy is defeated.
 */
using System;
using System.Collections;
using Astrea.BattleActions;
using UnityEngine;
using SmartFormat = UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenuAttribute(fileName = "HurricaneActiveEffect", menuName = "Data/Battle/Effects/Austra/HurricaneActive Effect")]
    public class HurricaneActiveEffect : Effect
    {
        /// <summary>
        /// Shared by ActivateEffect and the queued coroutine; zero means no coroutine is pending.
        /// </summary>
        [NonSerialized]
        private int drawAmount = 0;
        
        [SerializeField]
        private DrawAction drawAction;
        [SerializeField]
        private OmenLogic omenLogic;
        [SerializeField]
        private DefaultEffectAction boostEffectAction;
        [SerializeField]
        private OmenLogic playerOmenLogic;

        public string GetDrawActionDescription()
        {
             // Always describes a single draw, whatever the effect amount.
             return drawAction.GetActionDescription(1).LowercaseFirst();
        }
        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return SmartFormat.Smart.Format(GetLocalizedDescription(), GetDrawActionDescription());
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            drawAmount = 0;
        }

        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            if(ReferenceSingleton<TurnManager>.Instance.CurrentTurn == ReferenceSingleton<TurnManager>.Instance.PlayerTurn &&
                ReferenceSingleton<GameStateManager>.Instance.EndPlayerTurnState.EndTurnActivations.Count == 0)
            {
                // Only the first activation in a batch enqueues, so three dodges before the queue
                // runs give one coroutine that draws 3.
                if(drawAmount == 0)
                {
                    ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(HurricaneDodgeActivate());
                    ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                }
                drawAmount++;
            }
            return amount;
        }

        private IEnumerator HurricaneDodgeActivate()
        {
            // If all enemies are defeated, no draw happens and drawAmount keeps its value.
            if(!ReferenceSingleton<AssetsReference>.Instance.CurrentCorruptedAnimals.IsAllEnemiesDefeated())
            {
                omenLogic.ActivateOmen(drawAction, drawAmount);
                drawAmount = 0;
                yield return InvokeAlternatives.WaitOneFrame();
            }
        }
    }
}
