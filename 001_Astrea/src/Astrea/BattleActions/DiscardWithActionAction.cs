/*
 * Discards the chosen dice, or the whole hand when none were chosen, then casts a second
 * configured battle action scaled by the number discarded. Cast fills diceList when it is empty
 * and passes its count to CastAmount. CastAmount raises the discard event and runs battleAction,
 * either through the lightning action's own method or through targetToApplyActionLogic. For purify
 * or lightning actions it then adds a possible random purify.
 */
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "DiscardWithActionAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/DiscardWithActionAction")]
    public class DiscardWithActionAction : ChooseDiceAction
    {
        [Header("Discard With Action Action")]
        [SerializeField] protected ListDiceInstanceEvent OnDiscardUsedDicesWithoutExhaust = null;
        [SerializeField] private bool enableFixedActionAmount = false;
        [SerializeField, ShowIf("enableFixedActionAmount")] private int fixedActionAmount = 0;

        [Header("Second Action")]
        [SerializeField] protected BattleAction battleAction = null;
        [SerializeField] protected OmenLogic targetToApplyActionLogic = null;

        [Header("Description")]
        [SerializeField] private bool dontAppendIfYouDoToDescription = false;

        public int FixedActionAmount { get { return fixedActionAmount; } }
        public BattleAction BattleAction { get { return battleAction; } }
        public bool DontAppendIfYouDoToDescription { get { return dontAppendIfYouDoToDescription; } }

        /// <summary>
        /// From the player's hand, more than one die must be in hand; otherwise one die is enough.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            if(playerHand)
                return ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount() > 1;

            return ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount() > 0;
        }

        public override void Cast(GameObject source)
        {
            // With no dice chosen, every die in hand is taken, in hand order.
            if (diceList.Count == 0)
            {
                for (int i = 0; i < ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount(); i++)
                {
                    diceList.Add(ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInstanceFromHand(i));
                }
            }

            CastAmount(diceList.Count, source);
        }

        public override void CastAmount(int amount, GameObject source)
        {
            OnDiscardUsedDicesWithoutExhaust.Raise(diceList);

            // The lightning action receives the amount and fixedActionAmount separately;
            // enableFixedActionAmount is not checked on this path.
            if (battleAction is RandomEnemyLightningAction)
                (battleAction as RandomEnemyLightningAction).CastVariableAndTimesAmount(amount, fixedActionAmount, source);
            else
            {
                // Example: 3 dice discarded with the fixed amount enabled at 2 gives 6; with it
                // disabled, 3.
                int actionAmount = amount;
                if (enableFixedActionAmount)
                    actionAmount *= fixedActionAmount;
                targetToApplyActionLogic.ActivateOmen(battleAction, actionAmount, null, source);
            }

            // Runs after the action above, only for these two action types.
            if (battleAction is PurifyAction || battleAction is RandomEnemyLightningAction)
                CastWithPossibleRandomPurifyAsSecondAction();
        }
    }
}
