/*
 * Supplies the convert callback used by ConvertOmenData. After each player conversion it activates
 * the omen's BattleAction and then plays feedback. The amount is ActionValue, or ActionValue times
 * the number of converted dice when useDiceConvertedAmount is set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ConvertGainSomethingOmenData", menuName = "Data/Battle/Omens System/Omen Data/Moonie/ConvertGainSomethingOmenData")]
    public class ConvertGainSomethingOmenData : ConvertOmenData
    {
        [Header("Convert Gain Something")]
        [SerializeField]
        private bool useDiceConvertedAmount = false;

        protected override System.Action<List<DiceInstance>> InitializeOmenAction(OmenInstance omenInstance)
        {
            return (List<DiceInstance> diceInstances) =>
            {
                int diceInstancesCount = diceInstances.Count;
                // With ActionValue 2 and three converted dice, the scaled amount is 6. An empty
                // list gives 0.
                int triggerAmount = useDiceConvertedAmount ? ActionValue * diceInstancesCount : ActionValue;
                OmenLogic.ActivateOmen(BattleAction, triggerAmount);
                omenInstance.EnqueueOmenFeedbackAndPlay();
            };
        }
    }
}
