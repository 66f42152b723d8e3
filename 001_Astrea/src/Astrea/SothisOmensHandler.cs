/*
 * Holds the omen hooks tied to corrupt affliction and a set of single-slot omens, plus the checks
 * and triggers that game code calls for them. Affliction lists are broadcast to each callback in
 * index order, with either just the amount or a target and the amount. For the single-slot omens,
 * a non-null delegate is what counts as active. Some methods only check this, others run the
 * action and report true, and ActivateTaintedKhepreshOmen leaves running it to the caller's flag.
 * BehenianHourglassActive is a plain flag read through its getter.
 */
using System;
using System.Collections.Generic;
using Febucci.UI;
using UnityEngine;

namespace Astrea {
    public class SothisOmensHandler : ReferenceSingleton<SothisOmensHandler>
    {
        /// <summary>
        /// Serialized so it can be assigned in the Unity inspector, unlike the NonSerialized
        /// runtime hooks below.
        /// </summary>
        [SerializeField]
        private HourglassModuleOmenData hourglassModuleOmenData;
        [NonSerialized]
        public bool BehenianHourglassActive = false;
        /// <summary>
        /// Callbacks here get only the amount; the MultipleTimes list below also receives the
        /// target.
        /// </summary>
        [NonSerialized]
        public List<Action<int>> OnPlayerOrSentinelCorruptAfflictionSingleTimeOmenActions = new List<Action<int>>();
        [NonSerialized]
        public List<Action<GameObject, int>> OnPlayerOrSentinelCorruptAfflictionMultipleTimesOmenActions = new List<Action<GameObject, int>>();
        [NonSerialized]
        public List<Action<int>> OnPlayerSentinelCorruptAfflictionEnemyMultipleTimesOmenActions = new List<Action<int>>();
        [NonSerialized]
        public Action TaintedKhepreshOmenAction;
        [NonSerialized]
        public Func<int, int> TaintedKhepreshReliefOmenAction;
        [NonSerialized]
        public Action GoddessCartoucheOmenAction;
        [NonSerialized]
        public Action<int> BoneKhopeshOmenAction;
        [NonSerialized]
        public Action EtherealPlumeOmenAction;
        [NonSerialized]
        public Action<int> SingingUrnOmenAction;
        [NonSerialized]
        public Action<int> SlateOfPlentyOmenAction;
        [NonSerialized]
        public Action HourglassModuleOmenAction;
        [NonSerialized]
        public Action FervorousSundialOmenAction;
        [NonSerialized]
        public Action<GameObject> FireIceCreamOmenAction;

        public bool IsBehenianHourglassActive()
        {
            return BehenianHourglassActive;
        }

        public void ActivateOnCorruptAfflictionSingleTimeOmens(int corruptAfflictionAmount)
        {
            for (int i = 0; i < OnPlayerOrSentinelCorruptAfflictionSingleTimeOmenActions.Count; i++)
            {
                OnPlayerOrSentinelCorruptAfflictionSingleTimeOmenActions[i](corruptAfflictionAmount);
            }
        }

        public void ActivateOnCorruptAfflictionMultipleTimesOmens(GameObject target, int corruptAfflictionAmount)
        {
            for (int i = 0; i < OnPlayerOrSentinelCorruptAfflictionMultipleTimesOmenActions.Count; i++)
            {
                OnPlayerOrSentinelCorruptAfflictionMultipleTimesOmenActions[i](target, corruptAfflictionAmount);
            }
        }

        public void ActivateOnCorruptAfflictionEnemyMultipleTimesOmens(int corruptAfflictionAmount)
        {
            for (int i = 0; i < OnPlayerSentinelCorruptAfflictionEnemyMultipleTimesOmenActions.Count; i++)
            {
                OnPlayerSentinelCorruptAfflictionEnemyMultipleTimesOmenActions[i](corruptAfflictionAmount);
            }
        }

        /// <summary>
        /// Returns true whenever the action is set but runs it only when activateFeedback is true,
        /// so passing false turns this into a pure check.
        /// </summary>
        public bool ActivateTaintedKhepreshOmen(bool activateFeedback)
        {
            if (TaintedKhepreshOmenAction != null)
            {
                if (activateFeedback)
                {
                    TaintedKhepreshOmenAction();
                }
                return true;
            }
            return false;
        }

        public void ActivateGoddessCartoucheOmen()
        {
            GoddessCartoucheOmenAction?.Invoke();
        }

        /// <summary>
        /// Forwards the counter value to the action if one is set. IsBoneKhopeshOmenActive answers
        /// the same presence question without running it.
        /// </summary>
        public void ActivateBoneKhopeshOmen(int soulHeatCounter)
        {
            BoneKhopeshOmenAction?.Invoke(soulHeatCounter);
        }

        public bool IsBoneKhopeshOmenActive()
        {
            return BoneKhopeshOmenAction != null;
        }

        /// <summary>
        /// Runs the plume action and reports true when it is set; otherwise it does nothing and
        /// returns false.
        /// </summary>
        public bool ActivateEtherealPlumeOmenActiveOmen()
        {
            if (EtherealPlumeOmenAction != null)
            {
                EtherealPlumeOmenAction();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Pure check that runs nothing: true only for AFFLICTIONRELIEF while the plume action is
        /// set, so any other modifier kind gives false even with the omen in play.
        /// </summary>
        public bool IsEtherealPlumeOmenActiveAndAfflictionCorruption(CorruptionPurifyModifierEnum corruptionPurifyModifierEnum)
        {
            return corruptionPurifyModifierEnum == CorruptionPurifyModifierEnum.AFFLICTIONRELIEF && EtherealPlumeOmenAction != null;
        }

        public void ActivateSingingUrnOmen(int sequenceAmount)
        {
            SingingUrnOmenAction?.Invoke(sequenceAmount);
        }

        /// <summary>
        /// Passes the exceeded purify amount on; with no action set it has no effect.
        /// </summary>
        public void ActivateSlateOfPlentyOmen(int exceedPurifyAmount)
        {
            SlateOfPlentyOmenAction?.Invoke(exceedPurifyAmount);
        }

        /// <summary>
        /// Presence check only; ActivateHourglassModuleAction is the call that actually runs the
        /// action.
        /// </summary>
        public bool IsHourglassModuleOmenActive()
        {
            return HourglassModuleOmenAction != null;
        }

        public void ActivateHourglassModuleAction()
        {
            HourglassModuleOmenAction?.Invoke();
        }

        /// <summary>
        /// Trigger-and-report: runs the sundial action when present and returns true, while
        /// IsFervorousSundialOmenActive below answers without running it.
        /// </summary>
        public bool IsFervorousSundialOmenActiveActivateAction()
        {
            if (FervorousSundialOmenAction != null)
            {
                FervorousSundialOmenAction();
                return true;
            }
            return false;
        }

        public bool IsFervorousSundialOmenActive()
        {
            return FervorousSundialOmenAction != null;
        }
    }
}
