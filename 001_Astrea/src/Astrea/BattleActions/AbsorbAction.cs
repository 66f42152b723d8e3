/*
 * Consumes the chosen dice and then fires an omen using a configured face.
 * CheckConditionToBeCasted allows the cast based on how many dice are in the player's hand. Cast
 * first blocks interaction, then disposes every die in diceList. Finally it passes actionFace's
 * battle action and value to omenLogic.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "AbsorbAction", menuName = "Data/Battle/Battle Actions/Sentinel/AbsorbAction")]
    public class AbsorbAction : ChooseDiceAction
    {
        [Header("AbsorbAction")] 
        [SerializeField] private OmenLogic omenLogic;
        [SerializeField] private ActionFace actionFace;

        public OmenLogic OmenLogic
        {
            get
            {
                return omenLogic;
            }
        }

        public ActionFace ActionFace
        {
            get
            {
                return actionFace;
            }
        }

        /// <summary>
        /// A player casting from the hand needs at least two dice in hand, and every other case
        /// needs at least one. For example, a hand of 1 fails when playerHand is true for a player
        /// die, but passes for a non-player die or a player monster die.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            int diceHandCount = ReferenceSingleton<PlayerDiceHandHolder>.Instance.handDices.Count;
            if(diceOwnerEnum != DiceOwnerEnum.PLAYER)
            {
                if (diceHandCount == 0)
                {
                    return false;
                }
            }
            else if(playerHand == true) //player dice hand
            {
                if(diceHandCount <= 1)
                {
                    return false;
                }
            }
            else //player dice monsters
            {
                if (diceHandCount == 0)
                {
                    return false;
                }
            }

            return true;
        }
        
        public override void Cast(GameObject source)
        {
            // Interaction is locked before any die is disposed, so no input is accepted while the
            // dice are destroyed and the omen starts.
            ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();

            for (int i = 0; i < diceList.Count; i++)
            {
                diceList[i].DestroyDiceDisposeAction();
            }
            
            omenLogic.ActivateOmen(actionFace.BattleAction, actionFace.ActionValue, null, null, CorruptionPurifyModifierEnum.NONE, false);
        }
    }
}
