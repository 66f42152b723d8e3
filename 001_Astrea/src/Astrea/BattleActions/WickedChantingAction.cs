/*
 * Chanting action that first casts its normal target effect, then adds chanting equal to the
 * target's affliction amount times amount; for example 3 and 2 add 6, and no affliction adds
 * nothing extra.
 */
namespace Astrea.BattleActions
{
    using Astrea.GameElements;
    using UnityEngine;

    [CreateAssetMenu(fileName = "WickedChantingAction", menuName = "Data/Battle/Battle Actions/Sothis/WickedChanting Action")]
    public class WickedChantingAction : ChantingAction
    {
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            this.CastTarget(target, source);

            int afflictionAmount = target.GetComponent<UnitEffects>().IsAfflictionActiveGetAmount();
            if (afflictionAmount > 0)
                this.AddChantingToPlayer(source, afflictionAmount * amount);
        }
    }
}
