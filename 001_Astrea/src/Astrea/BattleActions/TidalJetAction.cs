/*
 * Purifies a target with a burst of purified lightning when it carries enough wave stacks;
 * otherwise it adds a wave and does a single purify.
 */
using GalreNia;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(
        fileName = "TidalJetAction",
        menuName = "Data/Battle/Battle Actions/Cellarius/ExtraPurify Action")]
    public class TidalJetAction : PurifyMinimunWaveBaseAction
    {
        [SerializeField] private PurifiedLightningAction purifiedLightningAction;
        [SerializeField] private int purifiedLightningTimesAmount;
        public int PurifiedLightningTimesAmount => purifiedLightningTimesAmount;

        public override void CastTargetAmount(GameObject target, int purifyAmount, GameObject source)
        {
            UnitEffects unitEffects = target.GetComponent<UnitEffects>();
            // The lightning is delayed by FramesToWaitToUpdateCorruption + 2 frames, but the wave
            // cost is deducted at once, so the stacks drop before the hits run. The hit count is
            // one more than configured: purifiedLightningTimesAmount 2 gives 3.
            if (unitEffects.IsEffectActiveGetAmount(waveEffect) >= minimunWaveAmount)
            {
                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance,
                    ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 2, () =>
                    {
                        purifiedLightningAction.SingleTargetCastDefault(target, purifiedLightningTimesAmount + 1, purifyAmount, source);
                    });
                // A cost of zero or less leaves the stacks untouched.
                if (waveCost > 0)
                {
                    unitEffects.IsEffectActiveAndDecreaseEffect(waveEffect, waveCost);
                }
            }
            else
            {
                // Below the threshold, the target gains a wave and takes one normal purify.
                ApplyWave(target);
                purifyAction.CastTargetAmount(target, purifyAmount, source);
                CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            }
        }
    }
}
