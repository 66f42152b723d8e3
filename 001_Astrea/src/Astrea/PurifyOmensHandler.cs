/*
 * Collects the omen hooks around purify: notification lists that fire when the player deals
 * purify, and modifier chains that reshape a purify amount. Modifier lists are folded, with each
 * function receiving the previous one's output, so the order in which entries were added decides
 * the result. Single-slot hooks, such as the Blazar disk modifier and the ring feedbacks, run only
 * when assigned and otherwise leave the amount alone. Other code fills the public fields; this
 * class only dispatches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Astrea {
    public class PurifyOmensHandler : ReferenceSingleton<PurifyOmensHandler>
    {
        [NonSerialized]
        public List<Action> OnPlayerDealPurifyOmenActions = new List<Action>();
        [NonSerialized]
        public List<Action> OnPlayerDealPurifyOnEnemyOmenActions = new List<Action>();
        [NonSerialized]
        public List<Action> OnPlayerDealPurifyOnSentinelsOmenActions = new List<Action>();
        /// <summary>
        /// Folded by OnPlayerDealPurifyStartModifiers, with entries applied in index order to the
        /// running amount.
        /// </summary>
        [NonSerialized]
        public List<Func<int, int>> OnPlayerDealPurifyStartModifierOmenActions = new List<Func<int, int>>();
        [NonSerialized]
        public Action<float> ZenithRingFeedbackAction;
        [NonSerialized]
        public Action AzimuthRingFeedbackAction;
        /// <summary>
        /// Each function also receives the target, so a modifier can vary the amount per target.
        /// </summary>
        [NonSerialized]
        public List<Func<int, GameObject, int>> OnPlayerDealPurifyOnTargetModifierOmenActions = new List<Func<int, GameObject, int>>();
        [NonSerialized]
        public List<Func<int, int>> OnPlayerDealPurifyFinalModifierOmenActions = new List<Func<int, int>>();
        [NonSerialized]
        public Func<int, int> OnPlayerDealPurifyBlazarDiskOmenAction;
        [NonSerialized]
        public Action<GameObject> OnEnemyPurifiedSyzygyStarDealCorruptionOmenAction;
        [NonSerialized] 
        public List<Func<int, int>> OnAnyTargetReceivePurifyModifierOmenActions = new List<Func<int, int>>();
        [NonSerialized]
        public List<Func<int, int>> OnEnemyReceivePurifyModifierOmenActions = new List<Func<int, int>>();
        [NonSerialized]
        public Action DicesmithHelmetAction;
        /// <summary>
        /// Each callback receives the surplus amount passed to OnPlayerAndSentinelsExceededPurify.
        /// </summary>
        [NonSerialized]
        public List<Action<int>> OnPlayerAndSentinelsExceededPurifyActions = new List<Action<int>>();
        [NonSerialized]
        public List<Action<GameObject>> OnPlayerDealPurifyWithTargetOmenActions = new List<Action<GameObject>>();

        /// <summary>
        /// Notification only: each callback runs in index order with no arguments, and nothing is
        /// returned.
        /// </summary>
        public void OnPlayerDealPurify()
        {
            for (int i = 0; i < OnPlayerDealPurifyOmenActions.Count; i++)
            {
                OnPlayerDealPurifyOmenActions[i]();
            }
        }

        public void OnPlayerDealPurifyOnEnemies()
        {
            for (int i = 0; i < OnPlayerDealPurifyOnEnemyOmenActions.Count; i++)
            {
                OnPlayerDealPurifyOnEnemyOmenActions[i]();
            }
        }

        public void OnPlayerDealPurifyOnSentinels()
        {
            for (int i = 0; i < OnPlayerDealPurifyOnSentinelsOmenActions.Count; i++)
            {
                OnPlayerDealPurifyOnSentinelsOmenActions[i]();
            }
        }

        /// <summary>
        /// Threads the amount through every start modifier. With [x + 2, x * 2] registered, 3
        /// becomes 5 and then 10, while the reverse order would give 8. An empty list returns the
        /// input unchanged.
        /// </summary>
        public int OnPlayerDealPurifyStartModifiers(int purifyAmount)
        {
            for (int i = 0; i < OnPlayerDealPurifyStartModifierOmenActions.Count; i++)
            {
                purifyAmount = OnPlayerDealPurifyStartModifierOmenActions[i](purifyAmount);
            }
            return purifyAmount;
        }

        /// <summary>
        /// Single optional modifier: returns the function's output when set, and otherwise the
        /// amount as given.
        /// </summary>
        public int OnPlayerDealPurifyBlazarDiskModifier(int purifyAmount)
        {
            if (OnPlayerDealPurifyBlazarDiskOmenAction != null)
            {
                purifyAmount = OnPlayerDealPurifyBlazarDiskOmenAction(purifyAmount);
            }
            return purifyAmount;
            
        }

        /// <summary>
        /// Forwards the player's current corruption, as a float, to the ring feedback if one is
        /// assigned.
        /// </summary>
        public void OnPlayerPurifiedCorruptedCheckZenithRingOmenFeedback(float playerCurrentCorruption)
        {
            ZenithRingFeedbackAction?.Invoke(playerCurrentCorruption);
        }

        public void OnPlayerHeartModifiedCheckAzimuthRingOmenFeedback()
        {
            AzimuthRingFeedbackAction?.Invoke();
        }

        /// <summary>
        /// Folds the on-target modifiers the same way as the start chain, passing the same target
        /// to each. With no entries the input is returned, e.g. 7 stays 7.
        /// </summary>
        public int OnPlayerDealPurifyOnTargetModifier(int purifyAmount, GameObject target)
        {
            for (int i = 0; i < OnPlayerDealPurifyOnTargetModifierOmenActions.Count; i++)
            {
                purifyAmount = OnPlayerDealPurifyOnTargetModifierOmenActions[i](purifyAmount, target);
            }
            return purifyAmount;
        }

        /// <summary>
        /// Final chain of the same shape: whatever the last function returns is the result.
        /// </summary>
        public int OnPlayerDealPurifyFinalModifier(int purifyAmount)
        {
            for (int i = 0; i < OnPlayerDealPurifyFinalModifierOmenActions.Count; i++)
            {
                purifyAmount = OnPlayerDealPurifyFinalModifierOmenActions[i](purifyAmount);
            }
            return purifyAmount;
        }

        public void OnEnemyPurifiedSyzygyStarDealCorruption(GameObject enemy)
        {
            OnEnemyPurifiedSyzygyStarDealCorruptionOmenAction?.Invoke(enemy);
        }

        /// <summary>
        /// Folded like the other chains but with no target passed in, so functions here see only
        /// the amount.
        /// </summary>
        public int OnAnyTargetReceivePurifyModifiers(int purifyAmount)
        {
            for (int i = 0; i < OnAnyTargetReceivePurifyModifierOmenActions.Count; i++)
            {
                purifyAmount = OnAnyTargetReceivePurifyModifierOmenActions[i](purifyAmount);
            }
            return purifyAmount;
        }

        /// <summary>
        /// Enemy chain folded the same way. If a caller runs this and
        /// OnAnyTargetReceivePurifyModifiers on one amount, the results stack in the order the
        /// caller picks.
        /// </summary>
        public int OnEnemiesReceivePurifyModifiers(int purifyAmount)
        {
            for (int i = 0; i < OnEnemyReceivePurifyModifierOmenActions.Count; i++)
            {
                purifyAmount = OnEnemyReceivePurifyModifierOmenActions[i](purifyAmount);
            }
            return purifyAmount;
        }

        public void DiceAddedToDicePoolCheckDicesmithHelmetAction()
        {
            DicesmithHelmetAction?.Invoke();
        }

        /// <summary>
        /// Hands the exceeded amount to every registered callback in index order.
        /// </summary>
        public void OnPlayerAndSentinelsExceededPurify(int exceedPurifyAmount)
        {
            for (int i = 0; i < OnPlayerAndSentinelsExceededPurifyActions.Count; i++)
            {
                OnPlayerAndSentinelsExceededPurifyActions[i](exceedPurifyAmount);
            }
        }

        /// <summary>
        /// Passes the purify target to each callback, unlike OnPlayerDealPurify, whose callbacks
        /// take no arguments.
        /// </summary>
        public void OnPlayerDealOnPlayerDealPurifyWithTarget(GameObject target)
        {
            for (int i = 0; i < OnPlayerDealPurifyWithTargetOmenActions.Count; i++)
            {
                OnPlayerDealPurifyWithTargetOmenActions[i](target);
            }
        }
    }
}
