/*
 * Holds the shared per-hit amount, the delay and the safe-critical omen settings for
 * lightning-style actions that repeat a purify or corrupt several times.
 */
using NaughtyAttributes;
using UnityEngine;
using Astrea.Controllers;

namespace Astrea.BattleActions
{
    public class LightningAction : BattleAction
    {
        [Header("X Time Specifics")]
        [SerializeField] protected bool enableVariableCorruptPurifyAmount;
        [SerializeField, HideIf(nameof(enableVariableCorruptPurifyAmount))] private int baseCorruptPurifyAmount;
        /// <summary>
        /// Runtime-only adjustment added on top of the base amount; it is not saved with the asset.
        /// </summary>
        [System.NonSerialized] public int CorruptPurifyAmountModifier;
        [SerializeField, HideIf(nameof(overrideDelayBetweenCorruptPurifyFloatReference))] protected GalreNia.Variables.FloatReference delayBetweenCorruptPurifyFloatReference;
        [SerializeField] private bool overrideDelayBetweenCorruptPurifyFloatReference;
        [SerializeField, ShowIf(nameof(overrideDelayBetweenCorruptPurifyFloatReference))] private float delayBetweenCorruptPurify;
        [SerializeField] protected bool austra;

        /// <summary>
        /// For example, base 2 with modifier 1 gives 3 per hit.
        /// </summary>
        public int CorruptPurifyAmountWithModifier => baseCorruptPurifyAmount + CorruptPurifyAmountModifier;
        /// <summary>
        /// Uses the local float when the override flag is set, and the shared float reference
        /// otherwise.
        /// </summary>
        public float DelayBetweenCorruptPurify
        {
            get
            {
                if (overrideDelayBetweenCorruptPurifyFloatReference)
                {
                    return delayBetweenCorruptPurify;
                }
                else
                {
                    return delayBetweenCorruptPurifyFloatReference.Value;
                }
            }
        }

        /// <summary>
        /// Activation needs both the austra flag and a player source.
        /// </summary>
        protected void ActivateSafeCriticalOmen(GameObject source)
        {
            if (austra && ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
            {
                ReferenceSingleton<AustraOmensHandler>.Instance.ActivateSafeCriticalOmen();
            }
        }

        /// <summary>
        /// Checks only the austra flag, so deactivation runs whatever the source was.
        /// </summary>
        protected void DeactivateSafeCriticalOmen()
        {
            if (austra)
            {
                ReferenceSingleton<AustraOmensHandler>.Instance.DeactivateSafeCriticalOmen();
            }
        }
    }
}
