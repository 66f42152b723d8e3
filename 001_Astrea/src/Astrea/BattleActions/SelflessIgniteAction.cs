/*
 * Extends the trigger effect action. A positive amount first afflicts the player through the
 * affliction action, and the configured effect is then triggered on the target.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "SelflessIgniteAction", menuName = "Data/Battle/Battle Actions/Sothis/SelflessIgnite Action")]
    public class SelflessIgniteAction : TriggerEffectAction
    {
        [Header("Selfless Ignite")]
        [SerializeField] private AfflictionDefaultEffectAction afflictionDefaultEffectAction;
        public AfflictionDefaultEffectAction AfflictionDefaultEffectAction { get => afflictionDefaultEffectAction; }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // An amount of zero or less skips the self-affliction, and the cast only triggers the
            // effect.
            if (amount > 0)
            {
                afflictionDefaultEffectAction.CastTargetAmount(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject, amount, source);
            }

            DefaultCast(target, source);
        }
    }
}
