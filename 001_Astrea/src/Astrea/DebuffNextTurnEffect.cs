/*
 * On activation, schedules the configured effect to be added to the owner with the same amount
 * after a 0.4 delay on the shared coroutine handler, and returns 0 as the remaining amount. The
 * owner's UnitEffects is looked up before the delay and captured by the callback.
 */
using GalreNia;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DebuffNextTurnEffect", menuName = "Data/Battle/Effects/Austra/DebuffNextTurn Effect")]
    public class DebuffNextTurnEffect : Effect
    {
        [SerializeField] private Effect debuffNextTurnEffect;
        public override int ActivateEffect(int amount, GameObject effectOwner)
        {
            ApplyDebuff(amount, effectOwner);
            return 0;
        }
        private void ApplyDebuff(int amount, GameObject effectOwner)
        {
            UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.4f, () =>
            {
                unitEffects.AddEffect(debuffNextTurnEffect, amount, true, true, null, true);
            });
        }
    }
}
