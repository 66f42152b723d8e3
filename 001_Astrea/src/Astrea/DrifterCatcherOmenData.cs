/*
 * Purifies enemies that carry corrupted-animal corruption stats whenever they dodge. The dodge
 * callback is added to the Austra handler's list in Initialize, and the same delegate instance is
 * removed in OmenRemoved. Both methods also run the start-of-battle base behaviour.
 */
using System;
using System.Collections.Generic;
using Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization.SmartFormat;
using NaughtyAttributes;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DrifterCatcherOmenData", menuName = "Data/Battle/Omens System/Omen Data/Austra/DrifterCatcherOmenData")]
    public class DrifterCatcherOmenData : OnStartOfBattleOmenData {

        /// <summary>
        /// The inline 45 is only the default, and the value serialized on the asset overrides it.
        /// </summary>
        [SerializeField] private int purificationAmount = 45;

        [Header("Convert Omen")]
        [SerializeField] private OmenLogic omenLogicForDescription;
        private Action<GameObject> onDodgeOmenAction;
        public override void Initialize(OmenInstance omenInstance)
        {
            onDodgeOmenAction = (unitThatDodged) => {
                // Units without CorruptedAnimalCorruptionStats are skipped, and so is their
                // feedback.
                var corruptionStats = unitThatDodged.GetComponent<CorruptedAnimalCorruptionStats>();
                if (corruptionStats != null)
                {
                    corruptionStats.Purify(purificationAmount);
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                }
            };
            // Added to a shared list, so several dodge omens can be active at once.
            ReferenceSingleton<AustraOmensHandler>.Instance.OnDodgeOmenActions.Add(onDodgeOmenAction);
            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<AustraOmensHandler>.Instance.OnDodgeOmenActions.Remove(onDodgeOmenAction);
            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
        {
            // The logic description is built with a null battle action. The newline and the base
            // description are joined to it inside the single format argument, not appended after
            // formatting.
            return Smart.Format(GetOmenRawLocalizedDescription(), omenLogicForDescription.GetLocalizedOmenLogicDescription(null, purificationAmount) + "\n" + base.OmenConvertedDescription());
        }
    }
}
