/*
 * Lets the player pick a die and adds a copy of the first picked die to play for the rest of the
 * battle, then reduces the player's astrium effect by a set amount. Castability depends on the
 * astrium gate of a separate minimum-astrium action, which is used only for that check and is
 * never cast, and on how many dice are in hand. There are two paths. Without VFX the copy is made
 * at once, under the no-interaction state, and its faces are marked to keep changes for the battle
 * only. With VFX a coroutine on the actions queue sends the original back, waits, and then makes
 * the copy, recording each face's current actions and values into the face's New fields instead.
 */
using System.Collections;
using System.Linq;
using Astrea.GameElements;
using GalreNia;
using UnityEngine;
namespace Astrea.BattleActions {
    [CreateAssetMenu(fileName = "MagistralReplicationAction", menuName = "Data/Battle/Battle Actions/Orion/MagistralReplication Action")]
    public class MagistralReplicationAction : ChooseDiceAction {
        [Header("Action Instance Reference")]
        [SerializeField]
        private InvokeAction invokeAction;
        [Header("Astrium Requirement")]
        [SerializeField]
        private BattleActionWithMinimumAstriumAction magistralReplicationLogicAction;
        [Header("Astrium Decrease")]
        [SerializeField]
        private PlayerEffectsList playerEffectsList;
        /// <summary>
        /// Subtracted from the player's astrium effect after the copy has spawned, on both paths.
        /// </summary>
        [SerializeField]
        private int decreaseAstriumAmount;
        [Header("VFX")]
        [SerializeField]
        private float vfxDelay;
        public BattleActionWithMinimumAstriumAction MagistralReplicationLogicAction {
            get {
                return this.magistralReplicationLogicAction;
            }
        }
        public PlayerEffectsList PlayerEffectsList {
            get {
                return this.playerEffectsList;
            }
        }
        public int DecreaseAstriumAmount {
            get {
                return this.decreaseAstriumAmount;
            }
        }
        /// <summary>
        /// A value of 0 makes a variable-minimum gate require 0 astrium; a fixed minimum still
        /// applies. When cast from the hand at least two dice must be held, otherwise one is
        /// enough, so a single die in hand with playerHand true returns false.
        /// </summary>
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum) {
            if (!this.magistralReplicationLogicAction.CheckAstriumAmount(0)) {
                return false;
            }
            if (playerHand) {
                return ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount() > 1;
            }
            return ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount() > 0;
        }
        /// <summary>
        /// Only IsVFXEnabled decides the path; there is no separate delay flag here.
        /// </summary>
        public override void CastAmount(int amount, GameObject source) {
            if (this.IsVFXEnabled()) {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(this.VFXCoroutine(amount, source), false);
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
                return;
            }
            ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();
            // Only the first picked die is copied; any others in diceList are ignored.
            DiceInstance diceInstanceToCopy = ListExtensions.First<DiceInstance>(this.diceList);
            // The original is sent back toward the hand and hand positions are refreshed before
            // the copy exists.
            diceInstanceToCopy.SetDiceState(DiceState.ReturningToHandAfterTargetSpace);
            ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.UpdateDiceInHandPosition(null);
            // The copy is built from the source die, and its faces are then replaced with the face
            // set returned by CopyDiceFacesAsNewInstances.
            Dice dice = diceInstanceToCopy.Dice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
            dice.SetDiceFaces(diceInstanceToCopy.Dice.CopyDiceFacesAsNewInstances());
            // Each face of the copy is set to drop permanent changes but keep changes for the
            // current battle.
            for (int i = 0; i < dice.GetDiceFaces(false).Length; i++) {
                dice.GetDiceFaces(false)[i].KeepChanges = false;
                dice.GetDiceFaces(false)[i].KeepChangesForBattle = true;
            }
            // Marks the copy for removal once the battle ends.
            dice.RemoveAfterBattle = true;
            // The copy is spawned with the cast amount passed through unchanged.
            this.invokeAction.Spawn3DDice(dice, amount, true, true);
            // Astrium is reduced only after the copy has spawned.
            ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().DecreaseEffect(this.playerEffectsList.AstriumEffect, this.decreaseAstriumAmount, true);
            base.CheckCancelAutoOnDiceCastedOnRuneCasted(source);
        }
        /// <summary>
        /// The delayed path marks the copy to be removed after battle, fixes its face actions
        /// and values, and spends astrium.
        /// </summary>
        private IEnumerator VFXCoroutine(int amount, GameObject source) {
            this.PlaySFX();
            base.SpawnVFXOnPlayerPosition(4f);
            // Same return-to-hand steps as the immediate path, but the copy is made only after the
            // delay.
            DiceInstance diceToCopyDiceInstance = ListExtensions.First<DiceInstance>(this.diceList);
            diceToCopyDiceInstance.SetDiceState(DiceState.ReturningToHandAfterTargetSpace);
            ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.UpdateDiceInHandPosition(null);
            yield return new WaitForSeconds(this.vfxDelay);
            Dice dice = diceToCopyDiceInstance.Dice.InstantiateScriptableObjectTryingToCopyDiceFacesModded();
            dice.SetDiceFaces(diceToCopyDiceInstance.Dice.CopyDiceFacesAsNewInstances());
            DiceFace[] diceFaces = dice.GetDiceFaces(false);
            // Unlike the immediate path, the KeepChanges flags are not touched; each face instead
            // stores its current battle actions and action values in its New fields.
            for (int i = 0; i < dice.GetDiceFaces(false).Length; i++) {
                diceFaces[i].NewBattleAction = dice.GetDiceFaces(false)[i].BattleAction;
                diceFaces[i].NewSecondBattleAction = dice.GetDiceFaces(false)[i].SecondBattleAction;
                diceFaces[i].NewActionValue = dice.GetDiceFaces(false)[i].ActionValue;
                diceFaces[i].NewSecondActionValue = dice.GetDiceFaces(false)[i].SecondActionValue;
            }
            dice.RemoveAfterBattle = true;
            this.invokeAction.Spawn3DDice(dice, amount, true, true);
            // Astrium is spent after the copy is spawned.
            ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().DecreaseEffect(this.playerEffectsList.AstriumEffect, this.decreaseAstriumAmount, true);
            base.CheckCancelAutoOnDiceCastedOnRuneCasted(source);
            yield break;
        }
    }
}
