/*
 * Random lightning variant whose target pool is every currently active unit rather than only the
 * corrupted animals. Each entry point fetches the active unit list, calls Duplicate() on it and
 * forwards that list with the other arguments to the matching base method. The base coroutine
 * removes defeated units from the list it receives.
 */
using System;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "RandomAllTargetsLightningAction", menuName = "Data/Battle/Battle Actions/Purification Actions/RandomAllTargetsLightning Action")]
    public class RandomAllTargetsLightningAction : RandomLightningAction
    {
        [Header("Units")]
        [SerializeField] private CurrentActiveUnits currentActiveUnits;

        public override void CastAmount(int actionAmount, GameObject source)
        {
            // actionAmount is the strike count; the per-strike amount is the base's
            // CorruptPurifyAmountWithModifier.
            CastVariableTimes(actionAmount, currentActiveUnits.GetCurrentActiveUnits().Duplicate(), source);
        }

        public void CastAmountWithActionAndDelayToStart(int actionAmount, GameObject source, float delayToStartCorruptedLightningAction, Action afterLightningAction = null, Action rightAfterLastLightningAction = null, Action beforeDelayAction = null)
        {
            CastVariableTimesWithDelayToStart(actionAmount, currentActiveUnits.GetCurrentActiveUnits().Duplicate(), source, delayToStartCorruptedLightningAction, afterLightningAction, rightAfterLastLightningAction, beforeDelayAction);
        }

        /// <summary>
        /// Same name as the base method but without the unit list; the caller gives both the strike
        /// count and the per-strike amount, and no last-strike callback is passed.
        /// </summary>
        public void CastVariableAndTimesAmount(int timesAmount, int purifyCorruptAmount, GameObject source, Action afterLightningAction = null)
        {
            CastVariableAndTimesAmount(timesAmount, purifyCorruptAmount, currentActiveUnits.GetCurrentActiveUnits().Duplicate(), source, afterLightningAction);
        }

        /// <summary>
        /// Forwards to the base delayed cast; beforeDelayAction runs immediately and the strikes
        /// start after the delay.
        /// </summary>
        public void CastVariableAndTimesAmountWithActionAndDelayToStart(int actionAmount, int purifyCorruptAmount, GameObject source, float delayToStartCorruptedLightningAction, Action afterLightningAction = null, Action rightAfterLastLightningAction = null, Action beforeDelayAction = null)
        {
            CastVariableAndTimesAmountWithActionAndDelayToStart(actionAmount, purifyCorruptAmount, currentActiveUnits.GetCurrentActiveUnits().Duplicate(), source, delayToStartCorruptedLightningAction, afterLightningAction, rightAfterLastLightningAction, beforeDelayAction);
        }
    }
}
