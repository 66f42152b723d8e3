/*
 * Adds a callback to the MoonieOmensHandler enhance list that scans the enhanced dice after a
 * player enhance. For each enemy die whose first or second battle action is a PurifyAction with an
 * original value of 1, it purifies that die's owner by ActionValue through
 * CorruptedAnimalCorruptionStats. The callback is kept in a field so that OmenRemoved unsubscribes
 * the same delegate.
 */
using System;
using System.Collections.Generic;
using Astrea.BattleActions;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HauntedChalkOmenData", menuName = "Data/Battle/Omens System/Omen Data/Moonie/HauntedChalkOmenData")]
    public class HauntedChalkOmenData : OmenData
    {
        private Action<List<MoonieOmensHandler.DiceInstanceEnhanced>> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = (List<MoonieOmensHandler.DiceInstanceEnhanced> diceInstancesEnhanced) =>
            {
                for (int i = 0; i < diceInstancesEnhanced.Count; i++)
                {
                    if (diceInstancesEnhanced[i].DiceInstance.DiceOwnerEnum == DiceOwnerEnum.ENEMY)
                    {
                        // Either action slot can match. The value tested is the one recorded
                        // before enhancement, not the current one. A die that matches on both
                        // slots still counts only once.
                        if ((diceInstancesEnhanced[i].DiceInstance.ActionFace.BattleAction is PurifyAction && diceInstancesEnhanced[i].OriginalActionValue == 1) ||
                            (diceInstancesEnhanced[i].DiceInstance.ActionFace.SecondBattleAction is PurifyAction && diceInstancesEnhanced[i].OriginalSecondActionValue == 1))
                        {
                            // Feedback plays once per matching die, so two matching dice in one
                            // enhance play it twice.
                            omenInstance.EnqueueOmenFeedbackAndPlay();
                            diceInstancesEnhanced[i].DiceInstance.ActionOwner.GetComponent<CorruptedAnimalCorruptionStats>().Purify(ActionValue);
                        }
                    }
                }
            };

            ReferenceSingleton<MoonieOmensHandler>.Instance.OnPlayerEnhanceOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<MoonieOmensHandler>.Instance.OnPlayerEnhanceOmenActions.Remove(omenAction);
        }
    }
}
