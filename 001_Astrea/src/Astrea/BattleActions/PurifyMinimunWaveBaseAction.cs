/*
 * Holds the wave effect settings and the purify action used by wave-based purify actions.
 * ApplyWave adds waveAmountToApply stacks of waveEffect to the target's UnitEffects.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    public class PurifyMinimunWaveBaseAction : BattleAction
    {
        [Header("Wave Effect")]
        [SerializeField] protected AreaPurifyCorruptEffect waveEffect;
        [SerializeField] private DefaultEffectAction waveEffectAction;
        /// <summary>
        /// minimunWaveAmount is the stack count at or above which the threshold action runs, and
        /// waveCost is the number of stacks spent when it does. A waveCost of 0 spends none.
        /// </summary>
        [SerializeField] protected int minimunWaveAmount;
        [SerializeField] private int waveAmountToApply;
        [SerializeField] protected int waveCost;

        [Header("Purify Action")]
        [SerializeField] protected PurifyAction purifyAction;

        public AreaPurifyCorruptEffect WaveEffect { get { return waveEffect; } }
        public DefaultEffectAction WaveEffectAction { get { return waveEffectAction; } }
        public int MinimunWaveAmount { get { return minimunWaveAmount; } }
        public int WaveAmountToApply { get { return waveAmountToApply; } }
        public int WaveCost { get { return waveCost; } }
        public PurifyAction PurifyAction { get { return purifyAction; } }

        protected void ApplyWave(GameObject target)
        {
            target.GetComponent<UnitEffects>().AddEffect(waveEffect, waveAmountToApply);
        }
    }
}
