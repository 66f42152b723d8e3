/*
 * Random lightning variant aimed at the active corrupted animals held by the base's
 * currentCorruptedAnimals, with shortcuts that supply that list.
 */
using System;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "RandomEnemyLightningAction", menuName = "Data/Battle/Battle Actions/Purification Actions/RandomEnemyLightning Action")]
    public class RandomEnemyLightningAction : RandomLightningAction
    {
        public override void CastAmount(int actionAmount, GameObject source)
        {
            CastVariableTimes(actionAmount, currentCorruptedAnimals.activeCorruptedAnimals.Duplicate(), source);
        }

        /// <summary>
        /// Forwards to the base delayed cast; the two callbacks are placed in the base's own
        /// parameter order, with null for the last-strike callback.
        /// </summary>
        public void CastSothisSandstorm(int timesAmount, int purifyAmount, GameObject source, float delayToStartCorruptedLightningAction, Action beforeDelayAction, Action afterLightningAction)
        {
            CastVariableAndTimesAmountWithActionAndDelayToStart(timesAmount, purifyAmount, currentCorruptedAnimals.activeCorruptedAnimals.Duplicate(), source, delayToStartCorruptedLightningAction, afterLightningAction, null, beforeDelayAction);
        }

        public void CastVariableAndTimesAmount(int timesAmount, int purifyAmount, GameObject source)
        {
            // The caller sets both the strike count and the per-strike purify amount.
            CastVariableAndTimesAmount(timesAmount, purifyAmount, currentCorruptedAnimals.activeCorruptedAnimals.Duplicate(), source);
        }
    }
}
