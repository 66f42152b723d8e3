/*
 * Lets companions turn their dodges into omen effects, with different behaviour depending on whose
 * turn it is. Initialize builds one dodge callback, adds it to the Austra handler's dodge list,
 * and OmenRemoved removes that same delegate. On the player's turn, each companion dodge adds to
 * drawAmount and lowers the companion's dodge effect. The first dodge in a batch also queues
 * ActivateOmenCoroutine, which fires the player-turn logic once for the whole batch. On the enemy
 * turn, each companion dodge fires the enemy-turn logic at once with the face's own value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization.SmartFormat;
using NaughtyAttributes;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ApianDroneOmenData", menuName = "Data/Battle/Omens System/Omen Data/Austra/ApianDroneOmenData")]
    public class ApianDroneOmenData : OnStartOfBattleOmenData {
        [Header("ApianDroneOmenData")]
        [SerializeField] private DodgeEffect dodgeEffect;
        [SerializeField] private int dodgeDecreaseAmount;

        [SerializeField] private OmenLogicActionFace playerTurnDodgeOmenLogicActionFace;
        [SerializeField] private OmenLogicActionFace enemiesTurnDodgeOmenLogicActionFace;

        /// <summary>
        /// Stored by Initialize so the queued coroutine, which runs later outside the callback, can
        /// play feedback on the same instance.
        /// </summary>
        [NonSerialized] private OmenInstance omenInstance;

        /// <summary>
        /// Number of companion dodges since the last queued activation. Zero means no coroutine is
        /// pending, so the next dodge must queue one.
        /// </summary>
        [NonSerialized] private int drawAmount;

        /// <summary>
        /// Kept in a field so OmenRemoved passes the same delegate instance to List.Remove. A new
        /// lambda would not match the registered one.
        /// </summary>
        private Action<GameObject> dodgeOmenAction;
        public override void Initialize(OmenInstance omenInstance)
        {
            this.omenInstance = omenInstance;
            drawAmount = 0;
            dodgeOmenAction = (unitThatDodged) => {
                // Dodges that happen after every enemy is defeated are ignored, so nothing is
                // queued once the battle is won.
                if(ReferenceSingleton<AssetsReference>.Instance.CurrentCorruptedAnimals.IsAllEnemiesDefeated()) return;
                if(ReferenceSingleton<TurnManager>.Instance.CurrentTurn == ReferenceSingleton<TurnManager>.Instance.PlayerTurn)
                {
                    if(unitThatDodged.GetComponent<CompanionCorruptionStats>() != null)
                    {
                        // Only the dodge that starts a batch queues the coroutine. Later dodges
                        // before it runs only raise the count, which the coroutine multiplies by
                        // the face value.
                        if(drawAmount == 0)
                        {
                            ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(ActivateOmenCoroutine());
                            ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                        }
                        drawAmount += 1;
                        omenInstance.EnqueueOmenFeedbackAndPlay();
                        // Each companion dodge on the player's turn lowers the companion's dodge
                        // effect by dodgeDecreaseAmount, if that effect is active.
                        unitThatDodged.GetComponent<UnitEffects>().IsEffectActiveAndDecreaseEffect(dodgeEffect, dodgeDecreaseAmount);
                    }
                }
                else
                {
                    if(ReferenceSingleton<TurnManager>.Instance.CurrentTurn == ReferenceSingleton<TurnManager>.Instance.EnemyTurn)
                    {
                        if(unitThatDodged.GetComponent<CompanionCorruptionStats>() != null)
                        {
                            omenInstance.EnqueueOmenFeedbackAndPlay();
                            // Enemy-turn dodges are not batched: each one fires the enemy-turn
                            // logic with the face's unscaled value and null target and source.
                            enemiesTurnDodgeOmenLogicActionFace.OmenLogic.ActivateOmen(enemiesTurnDodgeOmenLogicActionFace.ActionFace.BattleAction, enemiesTurnDodgeOmenLogicActionFace.ActionFace.ActionValue, null, null);
                        }
                    }
                }
            };
            // The callback is registered before base.Initialize runs the start-of-battle setup.
            ReferenceSingleton<AustraOmensHandler>.Instance.OnDodgeOmenActions.Add(dodgeOmenAction);
            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<AustraOmensHandler>.Instance.OnDodgeOmenActions.Remove(dodgeOmenAction);
            base.OmenRemoved();
        }
    
        private IEnumerator ActivateOmenCoroutine()
        {
            omenInstance.EnqueueOmenFeedbackAndPlay();
            // Example: two companion dodges with an ActionValue of 3 give drawAmount 2, so the
            // logic fires once with 6.
            playerTurnDodgeOmenLogicActionFace.OmenLogic.ActivateOmen(playerTurnDodgeOmenLogicActionFace.ActionFace.BattleAction, drawAmount*playerTurnDodgeOmenLogicActionFace.ActionFace.ActionValue, null, null);
            // Reset after firing so that the next dodge queues a fresh coroutine.
            drawAmount = 0;
            yield return InvokeAlternatives.WaitOneFrame();
        }
    
        public override string OmenConvertedDescription()
        {
            string nextActionText = playerTurnDodgeOmenLogicActionFace.ActionFace.BattleAction.GetActionDescription(playerTurnDodgeOmenLogicActionFace.ActionFace.ActionValue).LowercaseFirst().RemoveLast();
            string nextEffectText = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedThenDecreaseThatSentinelEffect(dodgeEffect, dodgeDecreaseAmount);
            string enemyText = LanguagesIndexes.RemoveLastIfDotOrComma(enemiesTurnDodgeOmenLogicActionFace.ActionFace.BattleAction.GetActionDescription(enemiesTurnDodgeOmenLogicActionFace.ActionFace.ActionValue).LowercaseFirst());
            // The raw template receives the player-turn action text with its first letter
            // lowercased and its last character removed, the dodge-decrease text, and the
            // enemy-turn text. The base start-of-battle description is appended on a new line.
            return Smart.Format(GetOmenRawLocalizedDescription(), nextActionText, nextEffectText, enemyText) + "\n" + base.OmenConvertedDescription();
        }
    }
}
