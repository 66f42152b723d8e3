/*
 * Casting with an amount does something only when the current star ability is the knowledge orb
 * ability; the inner action is then cast without the amount and orb movement is checked, and in
 * any other case the call does nothing.
 */
using Astrea.GameElements;
using UnityEngine;
namespace Astrea.BattleActions {
    [CreateAssetMenu(fileName = "InfusionPactAction", menuName = "Data/Battle/Battle Actions/Orion/InfusionPact Action")]
    public class InfusionPactAction : MultiStarAction {
        public override void CastAmount(int amount, GameObject source) {
            if (this.starAbilityReference.Value == this.knowledgeOrbStarAbility) {
                base.GetBattleAction().Cast(source);
                this.CheckMoveOrb(source);
            }
        }
    }
}
