/*
 * Moves one copy of a die the player picked from a pool into the player's dice inventory, with a
 * receive animation that starts at the discard pool button. DiceChosen hides the search canvas and
 * runs SendDiceToBagAnimation on the shared coroutine handler. The coroutine adds the die to the
 * inventory, then initializes and starts the animation with that inventory, and then removes the
 * die from the source pool. After 0.65 seconds it returns the game to the choose-action state.
 */
using System.Collections;
using GalreNia;
using GalreNia.Variables;
using ReferenceScriptableObjects;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "BringBackAction", menuName = "Data/Battle/Battle Actions/Orion/BringBack Action")]
    public class BringBackAction : SearchDiceOnPoolAction
    {
        [Header("BringBackAction Specifics")]
        [SerializeField] private PlayerDiceInventoryData playerDicePool;
        [SerializeField] private TransformReference discardPoolButtonTransformReference;

        [Header("Receive Dice Animation")]
        [SerializeField] private GameObject receiveDiceAnimationPrefab;

        public override void DiceChosen(Dice dice)
        {
            OnHideSearchDiceOnPoolCanvas.Raise();
            ReferenceSingleton<CoroutineHandler>.Instance.Run(SendDiceToBagAnimation(dice));
        }

        IEnumerator SendDiceToBagAnimation(Dice dice)
        {
            ReceiveDiceAnimation receiveDiceAnimation = ReferenceSingleton<PoolHandler>.Instance.GetObject(receiveDiceAnimationPrefab.name, discardPoolButtonTransformReference.value.position).GetComponent<ReceiveDiceAnimation>();
            // The die is added to the inventory before Initialize receives that inventory, so the
            // animation starts with the updated amounts.
            playerDicePool.IncreaseDiceAmount(dice, 1, false);
            receiveDiceAnimation.Initialize(BagEnum.DrawPool, dice, playerDicePool);
            receiveDiceAnimation.StartAnimation();
            poolToChooseFrom.DecreaseDiceAmount(dice, 1, true);
            // Holds the state change back for 0.65 seconds, so the animation plays before the
            // player can act again.
            yield return new WaitForSeconds(0.65f);
            ReferenceSingleton<GameStateManager>.Instance.SetChooseActionState();
        }
    }
}
