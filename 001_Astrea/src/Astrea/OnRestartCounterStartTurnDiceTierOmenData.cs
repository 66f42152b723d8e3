/*
 * Counts uses of dice of one serialized tier and switches itself off once its counter reaches
 * zero. Initialize adds the instance to RestartStartTurnOmens and subscribes a delegate to
 * OnSpecificDiceUsedActions on MiscOmensHandler. OmenRemoved undoes both. Dice of any other tier,
 * and any die once AlreadyUsed is set, do nothing.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using GalreNia;

namespace Astrea
{
    [CreateAssetMenuAttribute(menuName = "Data/Battle/Omens System/Omen Data/Any/OnRestartCounterStartTurnDiceTierOmenData", fileName = "OnRestartCounterStartTurnDiceTierOmenData")]
    public class OnRestartCounterStartTurnDiceTierOmenData : OmenData
    {
        [HeaderAttribute("OnRestartCounterStartTurnDiceTier Omen")]
        [SerializeField]
        private DiceTier diceTier;

        /// <summary>
        /// Kept so OmenRemoved can remove the same instance it added.
        /// </summary>
        [NonSerialized]
        private OmenInstance omenInstance;
        
        protected Action<Dice> omenAction;
        
        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartStartTurnOmens.Add(omenInstance);

            this.omenInstance = omenInstance;
            
            omenAction = (diceTierToCompare) =>
            {
                if(AlreadyUsed)
                {
                    return;
                }
                
                // Tiers are compared by equality, so only the exact configured tier counts.
                if (diceTierToCompare.DiceTier == diceTier)
                {
                    ActivateOmen();
                    // When counter reaches 0 the omen is marked used, its counter is hidden and
                    // its feedback plays, once.
                    if (counter == 0)
                    {
                        ToggleAlreadyUsed(true);
                        omenInstance.ToggleOmenCounter(false);
                        omenInstance.EnqueueOmenFeedbackAndPlay();
                    }
                    // Only reached while still unused, so the display updates only for the running
                    // count.
                    if (!AlreadyUsed)
                    {
                        omenInstance.UpdateOmenCounter();
                    }
                }
            };

            ReferenceSingleton<MiscOmensHandler>.Instance.OnSpecificDiceUsedActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartStartTurnOmens.Remove(omenInstance);

            ReferenceSingleton<MiscOmensHandler>.Instance.OnSpecificDiceUsedActions.Remove(omenAction);
        }
    }
}
