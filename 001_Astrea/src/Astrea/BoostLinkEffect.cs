/*
 * Adds a refresh of the player's draw dice amount to the link effect's initialize, increase and
 * removal, on top of the base link behavior.
 */
using GalreNia;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "BoostLinkEffect", menuName = "Data/Battle/Effects/Hevelius/BoostLink Effect")]
    public class BoostLinkEffect : HeveliusLinkEffect
    {
        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // The refresh is scheduled before the base call here but after it in RemoveEffect.
            // Either way it goes through the shared coroutine handler with a frame count of 5
            // instead of running inline.
            UpdateDrawDiceAmount();
            base.Initialize(effectAmount, effectOwner, source);
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            UpdateDrawDiceAmount();
            base.EffectIncreased(effectAmount, effectOwner, source);
        }

        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            base.RemoveEffect(effectAmount, effectOwner);
            UpdateDrawDiceAmount();
        }

        private void UpdateDrawDiceAmount()
        {
            // Every call schedules its own refresh, so several changes in a row each queue one.
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 5, () => {
                ReferenceSingleton<PlayerDiceHandHolder>.Instance.UpdateDrawDicesAmount();
            });
        }
    }
}
