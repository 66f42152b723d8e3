/*
 * Removes the chosen dice from the hand and stores them, then purifies one randomly picked active
 * corrupted animal by the cast amount. It finishes with
 * CastWithPossibleRandomPurifyAsSecondAction. Casting needs more than one die in hand, whatever
 * the owner.
 */
using Febucci.UI;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ViolentFlingAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/ViolentFling Action")]
    public class ViolentFlingAction : ChooseDiceAction
    {
        [Header("Destroy Action")] 
        [SerializeField] private PurifyAction purifyAction;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        
        [Header("Debug")]
        [SerializeField, HorizontalLine(2f, EColor.Black)] protected bool verbose = false;

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            bool checkCondition;
            // Two dice in hand pass and one fails; playerHand and the owner are not consulted.
            checkCondition = ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount() > 1;

            return checkCondition;
        }

        public override void CastAmount(int amount, GameObject source)
        {
            for (int i = 0; i < diceList.Count; i++)
            {
                DiceInstance diceInstance = diceList[i];
                
                DebugExtensions.DebugLogIfVerbose($"DESTROY HAND DICE: Destroyed dice {diceInstance.name}", verbose);

                // Each die leaves the hand before it is stored. The log line prints only when
                // verbose is set.
                ReferenceSingleton<PlayerDiceHandHolder>.Instance.RemoveDiceFromHand(diceInstance);
                diceInstance.StoreDiceInstance();
            }
            
            var currentCorruptedAnimalsList = currentCorruptedAnimals.activeCorruptedAnimals;
            // PickRandom(true) chooses the single target from the active corrupted animals list.
            purifyAction.CastTargetAmount(currentCorruptedAnimalsList.PickRandom(true), amount, source);

            CastWithPossibleRandomPurifyAsSecondAction();
        }
    }
}
