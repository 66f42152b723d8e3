/*
 * Draws dice through a draw action and then magnetizes dice: the dice the player picked, or every
 * die in hand when none were picked. Each affected die gets the flag on both its current and
 * original die data, an optional particle that follows it, and a return animation, after which the
 * action ends and resets. Castability needs more than one die in hand when cast from the hand,
 * otherwise at least one.
 */
using System.Linq;
using Astrea.GameElements;
using GalreNia;
using UnityEngine;
namespace Astrea.BattleActions {
    [CreateAssetMenu(fileName = "MagnetizeAction", menuName = "Data/Battle/Battle Actions/Sentinel/Magnetize Action")]
    public class MagnetizeAction : ChooseDiceAction {
        [SerializeField]
        private DrawAction drawAction;
        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum) {
            if (playerHand) {
                return ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount() > 1;
            }
            return ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount() > 0;
        }
        public override void Cast(GameObject source) {
            // With nothing picked, the whole hand is collected before the draw, so dice drawn by
            // this cast are not part of the list.
            if (this.diceList.Count == 0) {
                for (int i = 0; i < ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount(); i++) {
                    this.diceList.Add(ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInstanceFromHand(i));
                }
                // The hand case passes false and the picked-dice case passes true to the same
                // flag, which selects the return animation and EndAction behaviour.
                this.DefaultCast(false, source);
                return;
            }
            this.DefaultCast(true, source);
        }
        protected virtual void DefaultCast(bool goBackToDiceTray, GameObject source) {
            // The draw happens before any die is flagged.
            this.drawAction.Cast(source);
            for (int i = 0; i < this.diceList.Count; i++) {
                DiceInstance diceInstance = this.diceList[i];
                (diceInstance.Dice as PlayerDice).Magnetized = true;
                (diceInstance.OriginalDice as PlayerDice).Magnetized = true;
                if (this.IsVFXEnabled()) {
                    // One following particle is created for each die, only when VFX are enabled.
                    this.GetVFX(4f).GetComponent<ParticleFollower>().Initialize(diceInstance);
                }
                base.SetDiceInstanceGoBackToOriginalPositionAnimation(goBackToDiceTray, i, diceInstance, null, false);
            }
            // Spawned once per cast after the loop, with no VFX check in this method.
            base.SpawnSecondVFXOnPlayerPosition(3f);
            if (this.IsVFXEnabled()) {
                this.PlaySFX();
            }
            // EndAction runs before the reset.
            this.EndAction(goBackToDiceTray);
            this.ResetVariables();
        }
    }
}
