/*
 * Coordinates omen effects at three points of a battle: its start, the start of each player turn
 * and the end of each player turn. The public lists and single Action fields are filled from
 * outside this class. The coroutines here invoke them in a fixed order, pausing
 * timeBetweenOmenFeedback, or half of it, between effects. InitializeOmenHandler must run before
 * the turn coroutines, which yield the cached WaitForEndOfFrame it creates. Per-turn lists are
 * cleared after they run, while the restart methods reset counters and used flags on registered
 * omens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    public class StartBattleStartEndTurnOmensHandler : ReferenceSingleton<StartBattleStartEndTurnOmensHandler>, OmenHandlerInterface
    {
        #region Delays
        /// <summary>
        /// Seconds between consecutive omen effects. Many waits use half of it, e.g. 0.75 s with
        /// the default 1.5.
        /// </summary>
        [SerializeField] private float timeBetweenOmenFeedback = 1.5f;
        #endregion

        #region Omens Events

        // At start of battle
        [NonSerialized] public List<Action> StartOfBattleBeforeSaviorPendantOmenActions = new List<Action>();
        /// <summary>
        /// Run after SaviorPendantOmenAction, each followed by a full feedback delay.
        /// </summary>
        [NonSerialized] public List<Action> StartOfBattleOmenActions = new List<Action>();

        /// <summary>
        /// Each single-slot Action holds one delegate, so assigning another replaces it rather than
        /// adding to it.
        /// </summary>
        [NonSerialized] public Action TwistedScrollOmenAction;
        [NonSerialized] public Action SaviorPendantOmenAction;
        [NonSerialized] public Action BlazarDiskStartOfBattleOmenAction;
        /// <summary>
        /// Omen instances whose counters, used flags, counter display, blinking and enabled state
        /// are reset by RestartOmensEndOfBattle.
        /// </summary>
        [NonSerialized] public List<OmenInstance> RestartEndBattleOmens = new List<OmenInstance>();
        /// <summary>
        /// Difficulty-level omen data that get only counter and used-flag resets, with no instance
        /// to update.
        /// </summary>
        [NonSerialized] public List<OmenData> RestartEndBattleOmensDifficultyLevel = new List<OmenData>();
        [NonSerialized] public List<Action> EndOfBattleOmenActions = new List<Action>();

        // At start of turn
        [NonSerialized] public List<Action> StartOfTurnOmenCheckActivateActions = new List<Action>();
        /// <summary>
        /// Run by ActivateStartOfTurnOmenActions and cleared after each run, so entries must be
        /// added again for every turn.
        /// </summary>
        [NonSerialized] public List<Action> StartOfTurnOmenActions = new List<Action>();
        /// <summary>
        /// Called first in the pre-light-shield coroutine and never cleared here, so the entries
        /// persist across turns.
        /// </summary>
        [NonSerialized] public List<Action> StartOfTurnOmenBeforeLightShieldRemovalCheckActivateActions = new List<Action>();
        [NonSerialized] public List<Action> StartOfTurnOmenBeforeLightShieldRemovalOmenActions = new List<Action>();
        /// <summary>
        /// Instances reset at each player turn start by RestartOmensStartOfPlayerTurn.
        /// </summary>
        [NonSerialized] public List<OmenInstance> RestartStartTurnOmens = new List<OmenInstance>();

        /// <summary>
        /// Each delegate returns a die count; GetDrawAdditionalDieAmountOmens sums them.
        /// </summary>
        [NonSerialized] public List<Func<int>> DrawAdditionalDieOmenActions = new List<Func<int>>();

        [NonSerialized] public Action BrightResonatorOmenAction;

        // At end of turn
        [NonSerialized] public List<Action> EndOfTurnOmenActions = new List<Action>();
        [NonSerialized] public List<Action> EndOfTurnOmenCheckActivateActions = new List<Action>();

        [NonSerialized] public Action BrightResonatorEndOfTurnOmenAction;
        [NonSerialized] public Action PerpetualClockReceiveCorruptionOmenAction;
        [NonSerialized] public Action PerpetualClockOmenAction;

        [NonSerialized] public Func<int> CrypticMementoOmenAction;

        /// <summary>
        /// Cached once in InitializeOmenHandler and reused for the three-frame wait in each turn
        /// coroutine.
        /// </summary>
        [NonSerialized] private WaitForEndOfFrame waitForEndOfFrame;
        #endregion

        // Getters
        public float TimeBetweenOmenFeedback => timeBetweenOmenFeedback;

        #region Methods
        public void InitializeOmenHandler()
        {
            waitForEndOfFrame = new WaitForEndOfFrame();
            SubscribeDifficultyLevelEveryXTurnsEffect();
        }
        #endregion

        #region Start of Battle
        /// <summary>
        /// Each start-of-battle stage waits only when it actually runs something, so empty lists
        /// and unset actions add no delay.
        /// </summary>
        public IEnumerator ActivateStartOfBattleOmenActions()
        {
            // -------------------------
            // ----------BEFORE---------
            // -------------------------

            // Level start actions
            List<OmenLogicActionFace> anomalyLevelStartingActions = ReferenceSingleton<AssetsReference>.Instance.AnomalyLevel.GetDifficultyLevelPlayerStartingAction();
            // Each anomaly-level starting action runs its OmenLogic with its ActionFace's battle
            // action and value, passing null target and source, then waits half the feedback time.
            for (int a = 0; a < anomalyLevelStartingActions.Count; a++)
            {
                anomalyLevelStartingActions[a].OmenLogic.ActivateOmen(anomalyLevelStartingActions[a].ActionFace.BattleAction, anomalyLevelStartingActions[a].ActionFace.ActionValue, null, null);

                yield return new WaitForSeconds(timeBetweenOmenFeedback / 2);
            }

            // Anomaly start effects (only for bosses so far)
            List<StartingEffect> anomalyLevelStartingEffects = ReferenceSingleton<AssetsReference>.Instance.AnomalyLevel.GetDifficultyLevelPlayerStartingEffects();
            for (int a = 0; a < anomalyLevelStartingEffects.Count; a++)
            {
                // Starting effects go only to the player's UnitEffects, each with its stored
                // amount.
                ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>().AddEffect(anomalyLevelStartingEffects[a].Effect, anomalyLevelStartingEffects[a].EffectAmount);

                yield return new WaitForSeconds(timeBetweenOmenFeedback / 2);
            }

            // Order matters: Twisted Scroll runs first, then the pre-Savior Pendant list, then
            // Savior Pendant, then the main list.
            if (TwistedScrollOmenAction != null)
            {
                TwistedScrollOmenAction();

                yield return new WaitForSeconds(timeBetweenOmenFeedback);
            }

            for (int a = 0; a < StartOfBattleBeforeSaviorPendantOmenActions.Count; a++)
            {
                StartOfBattleBeforeSaviorPendantOmenActions[a]();

                yield return new WaitForSeconds(timeBetweenOmenFeedback);
            }


            if (SaviorPendantOmenAction != null)
            {
                SaviorPendantOmenAction();

                yield return new WaitForSeconds(timeBetweenOmenFeedback);
            }

            // -------------------------
            // -----------AFTER---------
            // -------------------------


            for (int a = 0; a < StartOfBattleOmenActions.Count; a++)
            {
                StartOfBattleOmenActions[a]();

                yield return new WaitForSeconds(timeBetweenOmenFeedback);
            }

            // The heart fragment call both activates the effect and reports whether it did, and
            // the delay follows only a true result.
            if (ReferenceSingleton<OrionOmensHandler>.Instance.IsHeartFragmentActiveAndActivateStartOfBattle())
            {
                yield return new WaitForSeconds(timeBetweenOmenFeedback);
            }

            // Blazar Disk runs last, with no delay after it.
            BlazarDiskStartOfBattleOmenAction?.Invoke();
        }

        public void RestartOmensEndOfBattle()
        {
            // End-of-battle delegates run first, without delays, and the list is kept for later
            // battles.
            for (int a = 0; a < EndOfBattleOmenActions.Count; a++)
            {
                EndOfBattleOmenActions[a]();
            }

            for (int a = 0; a < RestartEndBattleOmens.Count; a++)
            {
                OmenInstance omen = RestartEndBattleOmens[a];
                omen.OmenData.RestartCounter();
                omen.OmenData.ToggleAlreadyUsed(false);
                // Only this end-of-battle reset turns the ignore-start-of-turn-counter flag off;
                // RestartOmensStartOfPlayerTurn leaves it as is.
                omen.SetIgnoreStartOfTurnUpdateOmenCounterForTheRestOfBattle(false);
                omen.UpdateOmenCounter();
                omen.StopBlinkingFeedback();
                omen.EnableOmen();
            }

            for (int a = 0; a < RestartEndBattleOmensDifficultyLevel.Count; a++)
            {
                OmenData omen = RestartEndBattleOmensDifficultyLevel[a];
                omen.RestartCounter();
                omen.ToggleAlreadyUsed(false);
            }
        }
        #endregion

        #region Start of Player Turn
        public IEnumerator ActivateBrightResonatorOmenAction()
        {
            // The half delay comes before the call, not after, and nothing happens when the action
            // is unset.
            if (BrightResonatorOmenAction != null)
            {
                yield return new WaitForSeconds(timeBetweenOmenFeedback / 2);

                BrightResonatorOmenAction();
            }
        }

        public IEnumerator ActivateStartOfTurneforeLightShieldRemovalOmenActions()
        {
            for (int a = 0; a < StartOfTurnOmenBeforeLightShieldRemovalCheckActivateActions.Count; a++)
            {
                StartOfTurnOmenBeforeLightShieldRemovalCheckActivateActions[a]();
            }

            // The check delegates run without delays, then three end-of-frame yields pass before
            // any delayed action runs.
            for (int a = 0; a < 3; a++)
            {
                yield return waitForEndOfFrame;
            }

            if (StartOfTurnOmenActions.Count > 0)
            {
                yield return new WaitForSeconds(timeBetweenOmenFeedback / 2);
            }

            for (int a = 0; a < StartOfTurnOmenBeforeLightShieldRemovalOmenActions.Count; a++)
            {
                StartOfTurnOmenBeforeLightShieldRemovalOmenActions[a]();

                yield return new WaitForSeconds(timeBetweenOmenFeedback);
            }

            // Cleared after running, so these delegates fire once and must be re-added for a later
            // turn.
            StartOfTurnOmenBeforeLightShieldRemovalOmenActions.Clear();
        }

        public void RestartOmensStartOfPlayerTurn()
        {
            for (int a = 0; a < RestartStartTurnOmens.Count; a++)
            {
                OmenInstance omen = RestartStartTurnOmens[a];
                omen.OmenData.RestartCounter();
                omen.OmenData.ToggleAlreadyUsed(false);
                omen.UpdateOmenCounter();
                // Here EnableOmen runs before StopBlinkingFeedback, the reverse of the
                // end-of-battle reset.
                omen.EnableOmen();
                omen.StopBlinkingFeedback();
            }
        }

        public IEnumerator ActivateStartOfTurnOmenActions()
        {
            for (int a = 0; a < StartOfTurnOmenCheckActivateActions.Count; a++)
            {
                StartOfTurnOmenCheckActivateActions[a]();
            }

            for (int a = 0; a < 3; a++)
            {
                yield return waitForEndOfFrame;
            }

            // A half delay comes before the first action, then a full delay follows each one. For
            // example, two actions take 0.75 + 1.5 + 1.5 = 3.75 s with the default.
            if (StartOfTurnOmenActions.Count > 0)
            {
                yield return new WaitForSeconds(timeBetweenOmenFeedback / 2);
            }

            for (int a = 0; a < StartOfTurnOmenActions.Count; a++)
            {
                StartOfTurnOmenActions[a]();

                yield return new WaitForSeconds(timeBetweenOmenFeedback);
            }

            StartOfTurnOmenActions.Clear();
        }

        public int GetDrawAdditionalDieAmountOmens()
        {
            // Zero when no delegates are registered. For example, delegates returning 1 and 2 give
            // 3.
            int returnValue = 0;
            for (int a = 0; a < DrawAdditionalDieOmenActions.Count; a++)
            {
                returnValue += DrawAdditionalDieOmenActions[a]();
            }
            return returnValue;
        }

        private void SubscribeDifficultyLevelEveryXTurnsEffect()
        {
            // Hands the every-X-turns setup to the anomaly level asset; it runs once per
            // InitializeOmenHandler call.
            ReferenceSingleton<AssetsReference>.Instance.AnomalyLevel.InitializeDifficultyLevelEveryXTurnsEffect();
        }
        #endregion

        #region End of Player Turn
        public IEnumerator ActivateEndOfTurnOmenActions(Action discardDiceAction = null)
        {
            for (int a = 0; a < EndOfTurnOmenCheckActivateActions.Count; a++)
            {
                EndOfTurnOmenCheckActivateActions[a]();
            }

            for (int a = 0; a < 3; a++)
            {
                yield return waitForEndOfFrame;
            }

            if (EndOfTurnOmenActions.Count > 0 || PerpetualClockReceiveCorruptionOmenAction != null || BrightResonatorOmenAction != null)
            {
                yield return new WaitForSeconds(timeBetweenOmenFeedback / 2);
            }

            for (int a = 0; a < EndOfTurnOmenActions.Count; a++)
            {
                EndOfTurnOmenActions[a]();

                yield return new WaitForSeconds(timeBetweenOmenFeedback);
            }

            // Bright Resonator's end-of-turn action waits a full delay before running, while
            // Perpetual Clock waits after its call.
            if (BrightResonatorEndOfTurnOmenAction != null)
            {
                yield return new WaitForSeconds(timeBetweenOmenFeedback);

                BrightResonatorEndOfTurnOmenAction();
            }

            if (PerpetualClockReceiveCorruptionOmenAction != null)
            {
                PerpetualClockReceiveCorruptionOmenAction();

                yield return new WaitForSeconds(timeBetweenOmenFeedback);
            }

            // Reset On Turn End
            PerpetualClockReceiveCorruptionOmenAction = null;
            // Single-slot actions and the end-of-turn list are reset so they apply to one turn
            // only. EndOfTurnOmenCheckActivateActions is kept.
            BrightResonatorEndOfTurnOmenAction = null;
            EndOfTurnOmenActions.Clear();

            // The discard callback runs last, after every omen effect and reset; a null callback
            // is skipped.
            discardDiceAction?.Invoke();
        }

        public bool IsPerpetualClockOmenActiveActivateAction()
        {
            // Runs the Perpetual Clock action if one is set and reports whether it existed. The
            // field is not cleared here.
            if (PerpetualClockOmenAction != null)
            {
                PerpetualClockOmenAction();
                return true;
            }

            return false;
        }

        public int GetCrypticMementoOmenActionAmount()
        {
            // Returns zero when no Cryptic Memento delegate is set, otherwise whatever the
            // delegate returns.
            if (CrypticMementoOmenAction != null)
            {
                return CrypticMementoOmenAction();
            }

            return 0;
        }
        #endregion
    }
}
