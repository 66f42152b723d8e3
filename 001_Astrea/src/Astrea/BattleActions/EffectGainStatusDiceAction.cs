/*
 * Pairs an effect cast with a Hex status die from hexAction, for one target or an area. The effect
 * action runs first and at once; the hex cast is scheduled three frames later through the
 * CoroutineHandler. amountAsStatusDiceAmount decides which amount goes where, and
 * onlyAddIfNoHexDieOnDicePool can cancel the hex cast after the effect has already been applied.
 */
using GalreNia;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering.Universal;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "EffectGainStatusDiceAction", menuName = "Data/Battle/Battle Actions/Enchantment Actions/EffectGainStatusDice Action")]
    public class EffectGainStatusDiceAction : BattleAction
    {
        [Header("Purify Gain Hex Die Action")]
        [SerializeField] private HexAction hexAction;
        public HexAction HexAction { get { return hexAction; } }

        [SerializeField] private BattleAction effectAction;
        public BattleAction EffectAction { get { return effectAction; } }

        /// <summary>
        /// When set, the effect receives the fixed effectAmount and the incoming amount goes to
        /// hexAction.CastAmount; when clear, the effect receives the incoming amount and
        /// hexAction.Cast runs without one. Example: amount 2 and effectAmount 5 give the effect 5
        /// and the hex cast 2.
        /// </summary>
        [SerializeField] private bool amountAsStatusDiceAmount;
        public bool AmountAsStatusDiceAmount { get { return amountAsStatusDiceAmount; } }

        [SerializeField, ShowIf(nameof(amountAsStatusDiceAmount))] private int effectAmount;
        public int EffectAmount { get { return effectAmount; } }

        [SerializeField] private bool onlyAddIfNoHexDieOnDicePool;
        public bool OnlyAddIfNoHexDieOnDicePool { get { return onlyAddIfNoHexDieOnDicePool; } }

        public override void AreaCastTargetAmount(List<GameObject> targets, int amount, GameObject source)
        {
            if (amountAsStatusDiceAmount)
            {
                effectAction.AreaCastTargetAmount(targets, effectAmount, source);

                // The Hex count is read right after the effect cast and before the delayed hex
                // cast, so a Hex die already in the hand skips the hex cast but not the effect.
                if (onlyAddIfNoHexDieOnDicePool && ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceByTypeAmount(false, false)["Hex"] > 0)
                {
                    return;
                }

                // The lambda captures amount and source, so the hex cast uses this call's values
                // even though it runs three frames later.
                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 3, () =>
                {
                    hexAction.CastAmount(amount, source);
                });
            }
            else
            {
                effectAction.AreaCastTargetAmount(targets, amount, source);

                if (onlyAddIfNoHexDieOnDicePool && ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceByTypeAmount(false, false)["Hex"] > 0)
                {
                    return;
                }

                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 3, () =>
                {
                    hexAction.Cast(source);
                });
            }
        }

        /// <summary>
        /// Mirrors the area version for one target, with the same amount routing and Hex check.
        /// </summary>
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            if (amountAsStatusDiceAmount)
            {
                effectAction.CastTargetAmount(target, effectAmount, source);

                if (onlyAddIfNoHexDieOnDicePool && ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceByTypeAmount(false, false)["Hex"] > 0)
                {
                    return;
                }

                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 3, () =>
                {
                    hexAction.CastAmount(amount, source);
                });
            }
            else
            {
                effectAction.CastTargetAmount(target, amount, source);

                if (onlyAddIfNoHexDieOnDicePool && ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceByTypeAmount(false, false)["Hex"] > 0)
                {
                    return;
                }

                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 3, () =>
                {
                    hexAction.Cast(source);
                });
            }
        }
    }
}
