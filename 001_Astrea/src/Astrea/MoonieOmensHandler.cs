/*
 * Stores the callbacks that omens register for dice conversion and dice enhancement, plus a
 * per-die multiplier hook, and dispatches them when game code reports those events. Convert and
 * enhance callbacks are broadcast in index order with the same list. The multiplier hook falls
 * back to 1 when nothing is registered.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Astrea {
    public class MoonieOmensHandler : ReferenceSingleton<MoonieOmensHandler>
    {
        [NonSerialized]
        public List<Action<List<DiceInstance>>> OnPlayerConvertOmenActions = new List<Action<List<DiceInstance>>>();
        [NonSerialized]
        public List<Action<List<DiceInstanceEnhanced>>> OnPlayerEnhanceOmenActions = new List<Action<List<DiceInstanceEnhanced>>>();
        [NonSerialized]
        public Func<DiceInstance, int> LunarSingularityOmenAction;

        /// <summary>
        /// Pairs a die instance with two action values supplied by the caller, so enhance callbacks
        /// receive those values alongside the die.
        /// </summary>
        public class DiceInstanceEnhanced
        {
            public DiceInstance DiceInstance;
            public int OriginalActionValue;
            public int OriginalSecondActionValue;

            public DiceInstanceEnhanced(DiceInstance DiceInstance, int OriginalActionValue, int OriginalSecondActionValue)
            {
                this.DiceInstance = DiceInstance;
                this.OriginalActionValue = OriginalActionValue;
                this.OriginalSecondActionValue = OriginalSecondActionValue;
            }
        }

        public void ActivateConvertOmens(List<DiceInstance> diceInstances)
        {
            for (int i = 0; i < OnPlayerConvertOmenActions.Count; i++)
            {
                OnPlayerConvertOmenActions[i](diceInstances);
            }
        }

        public void ActivateEnhanceOmens(List<DiceInstanceEnhanced> DiceInstancesEnhanced)
        {
            for (int i = 0; i < OnPlayerEnhanceOmenActions.Count; i++)
            {
                OnPlayerEnhanceOmenActions[i](DiceInstancesEnhanced);
            }
        }

        /// <summary>
        /// Returns the registered function's value for this die, or 1 when none is set, so callers
        /// can multiply by the result without a null check.
        /// </summary>
        public int IsLunarSingularityActiveGetMultiplier(DiceInstance diceInstance)
        {
            if(LunarSingularityOmenAction != null)
            {
                return LunarSingularityOmenAction(diceInstance);
            }
            return 1;
        }
    }
}
