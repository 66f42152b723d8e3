/*
 * Runs the inherited distortion hieroglyph check with the minimum soul heat to use, then casts a
 * wrapped effect action. When the inherited reset flag is set, it resets soul heat seven frames
 * later. The amount and no-amount entry points follow the same three steps.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "EffectsMinSoulHeatAction", menuName = "Data/Battle/Battle Actions/Sothis/EffectsMinSoulHeat Action")]
    public class EffectsMinSoulHeatAction : MinimumSoulHeatAction
    {
        [Header("Purify Action")]
        [SerializeField] private BattleAction effectBattleAction;

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            IsDistortionHieroglyphActiveDecreaseEffect(MinSoulHeatToUse);

            effectBattleAction.CastTargetAmount(target, amount, source);

            // The reset runs seven frames later on the coroutine handler, not in this call, so
            // soul heat keeps its value for the rest of the current frame.
            if (resetSoulHeatAfterUse)
            {
                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, 7, () =>
                {
                    soulHeat.ResetSoulHeat(false, false);
                }, false);
            }
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            // Same sequence as the amount overload, except that the wrapped action is cast without
            // an amount.
            IsDistortionHieroglyphActiveDecreaseEffect(MinSoulHeatToUse);

            effectBattleAction.CastTarget(target, source);

            if (resetSoulHeatAfterUse)
            {
                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance, 7, () =>
                {
                    soulHeat.ResetSoulHeat(false, false);
                }, false);
            }
        }
    }
}
