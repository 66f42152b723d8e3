/*
 * Applies a configured effect to the target, then purifies it with lightning struck once per point
 * of the target's current affliction. With VFX enabled the lightning is deferred: a coroutine is
 * queued on the game state's action queue, plays a release sound, runs a charging effect, waits
 * vfxDelay and then fires. Without VFX it fires immediately.
 */
using System;
using System.Collections;
using GalreNia;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "PurgingEruptionAction", menuName = "Data/Battle/Battle Actions/Sothis/PurgingEruption Action")]
    public class PurgingEruptionAction : BattleAction
    {
        [Header("Apply Effect")]
        [SerializeField] private DefaultEffectAction effectAction;
        [SerializeField] private int effectAmount;
        [Header("Purified Lightning Action")]
        [SerializeField] private PurifiedLightningAction purifiedLightningAction;
        
        [Header("Description")]
        [SerializeField] private PurifyAction purifyAction;

        [Header("VFX")]
        [SerializeField] private float vfxDelay;

        public DefaultEffectAction EffectAction => effectAction;
        public int EffectAmount => effectAmount;
        public PurifyAction PurifyAction => purifyAction;

        public override void CastTargetAmount(GameObject target, int purifyAmount, GameObject source)
        {
            // The effect is applied first and synchronously, before the affliction is read in
            // either branch.
            effectAction.CastTargetAmount(target, effectAmount, source);

            if (IsVFXEnabled())
            {
                // Queues the coroutine and switches the game state so the queue is processed.
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAction(VFXDelay(target, purifyAmount, source));
                ReferenceSingleton<GameStateManager>.Instance.SetActionsQueueState();
            }
            else
            {
                var currentAffliction = target.GetComponent<UnitEffects>().IsAfflictionActiveGetAmount(); 
                purifiedLightningAction.SingleTargetCastDefault(target, currentAffliction, purifyAmount, source);
            }
        }

        private IEnumerator VFXDelay(GameObject target, int purifyAmount, GameObject source)
        {
            PlaySFXWithParameter("release");
            
            var vfx = GetVFX(GetVFXOwnerPosition(target));
            var particleEmissionController = vfx.GetComponent<ParticleEmissionController>();
            particleEmissionController.SetActive(true);
            
            yield return new WaitForSeconds(vfxDelay);
            // Affliction is read after the wait, so changes during the delay change the strike
            // count.
            var currentAffliction = target.GetComponent<UnitEffects>().IsAfflictionActiveGetAmount(); 
            // The first callback plays SFX and spawns a second effect on the target; the last
            // resets the release parameter, stops the emitter and pools the first effect.
            purifiedLightningAction.SingleTargetCastDefault(target, currentAffliction, purifyAmount, source, () =>
            {
                PlaySFX();
                SpawnSecondVFX(GetVFXOwnerPosition(target), 3f);
            }, null, () =>
            {
                SetSFXWithParameter("release", 1);
                particleEmissionController.SetActive(false);
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(vfx, 3);
            });
        }
    }
}
