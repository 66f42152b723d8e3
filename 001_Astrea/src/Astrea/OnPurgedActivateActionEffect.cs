/*
 * This effect runs one or two battle actions when its owner is defeated. Activation queues a
 * coroutine through EnqueueCompanionAndEnemyDefeatAction and switches to the actions queue state.
 * The coroutine does nothing unless at least one corrupted animal is still active. Otherwise it
 * plays feedback and visuals, waits, and spawns second visuals on each target before activating
 * the main action with the effect amount, then the optional second action with its own fixed
 * amount. With blightedSoul, Initialize can hide the owner's corruption display, and the
 * description gains an extra line.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Astrea.BattleActions;
using NaughtyAttributes;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnPurgedActivateActionEffect", menuName = "Data/Battle/Effects/Enemy/OnPurgedActivateAction Effect")]
    public class OnPurgedActivateActionEffect : Effect
    {
        /// <summary>
        /// This is the wait before the actions run when visual effects are disabled.
        /// </summary>
        private const float beforeActivatingActionDelay = 0.2f;
        [Header("Action")]

        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private BattleAction battleAction; 
        [SerializeField] private bool enableSecondBattleAction;
        [SerializeField, ShowIf("enableSecondBattleAction")] private BattleAction secondBattleAction;
        [SerializeField, ShowIf("enableSecondBattleAction")] private int secondBattleActionAmount;

        [Header("VFX")]
        [SerializeField, ShowIf("enableVFX")] private float vfxDelay;
        [SerializeField, ShowIf("enableVFX")] private float beforeVFXDelay;

        [Header("Blighted Soul")]

        [SerializeField] private bool blightedSoul;

        public BattleAction BattleAction => battleAction;
        public bool BlightedSoul => blightedSoul;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            // A NO_VALUE amount is shown as -1 in the action description.
            if(amount == EffectsValues.NO_VALUE)
            {
                amount = -1;
            }

            if (enableSecondBattleAction)
            {
                // With a second action, the main action text (lowercased and trimmed by
                // RemoveLast) is wrapped in the defeat phrase and becomes placeholder 0. The
                // second amount and the second action's effect name fill placeholders 1 and 2,
                // with secondBattleAction read as a DefaultEffectAction.
                string auxDescription = Smart.Format(localizationManager.GetLocalizedWhenEnemyDefeatedBase(), battleAction.GetActionDescription(amount).LowercaseFirst().RemoveLast());

                var aux = secondBattleAction as DefaultEffectAction;
                return Smart.Format(GetLocalizedDescription(), auxDescription, secondBattleActionAmount, aux.Effect.GetEffectName()) + AppendedDescription();
            }
            else
            {
                return Smart.Format(localizationManager.GetLocalizedWhenEnemyDefeatedBase(), battleAction.GetActionDescription(amount).LowercaseFirst()) + AppendedDescription();
            }
        }

        protected override string AppendedDescription()
        {
            string auxDescription = "";

            // For blightedSoul, a new line is added that wraps the localized description in the
            // after-first-can't-see-meter phrase, after the base appended text.
            if (blightedSoul)
            {
                auxDescription = "\n" + localizationManager.GetLocalizedAfterFirstCantSeeMeterBase(GetLocalizedDescription());
            }

            return base.AppendedDescription() + auxDescription;
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            var gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            // The actions do not run here. They run when the queued coroutine is reached in the
            // actions queue state that the next line enters.
            gameStateManager.ActionsQueueState.EnqueueCompanionAndEnemyDefeatAction(ActivateEffectCoroutine(effectAmount, effectOwner));
            gameStateManager.SetActionsQueueState();

            return effectAmount;
        }

        private IEnumerator ActivateEffectCoroutine(int effectAmount, GameObject effectOwner)
        {
            // The count is checked when the coroutine runs, not when the effect was activated, so
            // an empty field at that point skips everything.
            if(currentCorruptedAnimals.activeCorruptedAnimals.Count >= 1)
            {
                // With visual effects off, this wait is 0, and the later wait falls back to
                // beforeActivatingActionDelay.
                yield return new WaitForSeconds(IsVFXEnabled() ? beforeVFXDelay : 0);

                effectOwner.GetComponent<UnitEffects>().IsEffectActive(this, true, true);

                // particle
                SpawnVFX(GetVFXOwnerPosition(effectOwner), 6f);

                if (IsVFXEnabled())
                {
                    PlayEffectActivationSFX();
                }

                yield return new WaitForSeconds(IsVFXEnabled() ? vfxDelay : beforeActivatingActionDelay);

                if (IsSecondVFXEnabled())
                {
                    // Second visuals are placed at each target returned by the action logic,
                    // before that action runs.
                    var targets = battleAction.enemyActionLogic.GetActionTargets();
                    for (int i = 0; i < targets.Count; i++)
                    {
                        SpawnSecondVFX(GetVFXOwnerPosition(targets[i]), 3f);
                    }
                }

                // The main action uses the effect amount, while the second action below always
                // uses secondBattleActionAmount.
                battleAction.enemyActionLogic.ActivateAction(battleAction, effectAmount, null);

                if (enableSecondBattleAction)
                {
                    if (IsSecondVFXEnabled())
                    {
                        var targets = secondBattleAction.enemyActionLogic.GetActionTargets();
                        for (int i = 0; i < targets.Count; i++)
                        {
                            SpawnSecondVFX(GetVFXOwnerPosition(targets[i]), 3f);
                        }
                    }

                    secondBattleAction.enemyActionLogic.ActivateAction(secondBattleAction, secondBattleActionAmount, null);
                }
            }
        }
        /// <summary>
        /// This optional activation path only plays the second visual and sound on the owner and
        /// runs no action.
        /// </summary>
        public override int OptionalActivateEffect(int effectAmount, GameObject effectOwner)
        {
            SpawnSecondVFX(GetVFXOwnerPosition(effectOwner));
            PlaySecondEffectActivationSFX();

            return effectAmount;
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // The check is the same turn check ObscureEffect uses, but it calls
            // ToggleHideCorruption and runs only when blightedSoul is set.
            if (blightedSoul)
            {
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentTurnAreaTurnsBattles.Count > 0)
                {
                    var currentBattle = ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentBattle;
                    if (currentBattle.BattleTurnCounter >= 2)
                    {
                        effectOwner.GetComponent<CorruptedAnimalEffects>().ToggleHideCorruption(true);
                    }
                }
            }
        }
    }
}
