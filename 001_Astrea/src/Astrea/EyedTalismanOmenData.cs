/*
 * Start-of-turn omen that fires its own action a limited number of times, then shuts off its
 * counter for the rest of the battle. Every call also fires the extra omenLogicActionFace action,
 * whether or not the counted part ran.
 */
using Events;
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Events;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "EyedTalismanOmenData", menuName = "Data/Battle/Omens System/Omen Data/Event/EyedTalismanOmenData")]
    public class EyedTalismanOmenData : OnStartOfTurnOmenData {

        [SerializeField] private OmenLogicActionFace omenLogicActionFace;
    
        public override void ActivateOmen(GameObject target= null)
        {
            // Evaluated before the omen fires and the counter is updated. Example: with a
            // TriggerAmount of 3, a counter of 2 marks this call as the last one.
            var enableCounterRestart = counter + 1 == TriggerAmount;
            // The counted action fires while the counter is at most TriggerAmount.
            if (counter <= TriggerAmount)
            {
                ActivateOmen(ActionValue, target);
                omenInstance.UpdateOmenCounter();
            }
            if(enableCounterRestart)
            {
                // After the last trigger, start-of-turn counter updates are ignored for the rest
                // of the battle, the omen is disabled and its counter is hidden.
                omenInstance.SetIgnoreStartOfTurnUpdateOmenCounterForTheRestOfBattle(true);
                omenInstance.DisableOmen();
                omenInstance.ToggleOmenCounter(false);
            }
            // Runs on every call, even after the counted part has been disabled.
            omenLogicActionFace.ActivateOmen();
        }
    
        public override string OmenConvertedDescription()
        {    
            // The template gets TriggerAmount and the battle-action text. The start-of-turn phrase
            // and the extra action's description follow on a new line.
            return Smart.Format(GetOmenRawLocalizedDescription(), TriggerAmount, GetOmenConvertedDescriptionBattleAction().LowercaseFirst()) + "\n" + localizationManager.GetLocalizedAtTheStartOfYourTurn(false) + localizationManager.GetLocalizedSpace() + omenLogicActionFace.GetActionDescription();
        }
    }
}
