/*
 * Holds delegate slots for Cellarius omens on a shared ReferenceSingleton; the wrapper methods run
 * the assigned delegate or do nothing. Fields without a wrapper here, such as
 * TridentOfDepthsWaveOmenAction or RunicOarOmenAction, must be null-checked by whoever invokes
 * them.
 */
using System;
using UnityEngine;

namespace Astrea
{
    public class CellariusOmensHandler : ReferenceSingleton<CellariusOmensHandler>
    {
        [Header("Cellarius Omens")]
        [NonSerialized] public Func<int, int> TridentOfDepthsWaveOmenAction; 
        [NonSerialized] public Action<int> AncientHelmOmenAction;
        [NonSerialized] public Func<int, GameObject, CorruptionPurifyModifierEnum, int> OnPlayerCorruptedDenticleSuitAction;
        [NonSerialized] public Action<int> TamedRemorasOmenAction;
        [NonSerialized] public Action OnPlayerPlayVirtueOmenAction;
        [NonSerialized] public Func<bool, int> RunicOarOmenAction;
        [NonSerialized] public bool NadirRingOmenActive;
        [NonSerialized] public Func<int, int> SapphireFishingRodOmenAction;
        [NonSerialized] public Action<int, GameObject> WaterSwordOmenAction;

        public void ActivateAncientHelmOmen(int purifyAmount)
        {
            AncientHelmOmenAction?.Invoke(purifyAmount);
        }

        /// <summary>
        /// The suit delegate may rewrite the incoming corruption amount; with no handler the amount
        /// passes through unchanged, e.g. 5 in gives 5 out.
        /// </summary>
        public int OnPlayerCorruptedDenticleSuit(int corruptAmount, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum)
        {
            if (OnPlayerCorruptedDenticleSuitAction != null)
            {
                return OnPlayerCorruptedDenticleSuitAction(corruptAmount, source, corruptionPurifyModifierEnum);
            }

            return corruptAmount;
        }

        public void ActivateTamedRemorasOmen(int effectAmount)
        {
            TamedRemorasOmenAction?.Invoke(effectAmount);
        }
    }
}
