/*
 * Casting on a target with an amount forks on the current star ability: with the devotion orb
 * ability it goes through the base target cast without an amount, otherwise the inner action is
 * cast with the amount and orb movement is then checked.
 */
using Astrea.GameElements;
using UnityEngine;
namespace Astrea.BattleActions {
    [CreateAssetMenu(fileName = "DeitysPactAction", menuName = "Data/Battle/Battle Actions/Orion/DeitysPact Action")]
    public class DeitysPactAction : MultiStarAction {
        public override void CastTargetAmount(GameObject target, int amount, GameObject source) {
            if (this.starAbilityReference.Value == this.devotionOrbStarAbility) {
                base.CastTarget(target, source);
                return;
            }
            base.GetBattleAction().CastTargetAmount(target, amount, source);
            // Orb movement is checked only here; the devotion branch returns before reaching it.
            this.CheckMoveOrb(source);
        }
    }
}
