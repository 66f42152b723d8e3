/*
 * Enemy riposte effect that queues a lightning sequence of die activations for its owner. The
 * first activation of a sequence queues a setup coroutine: a start delay, the active flag, and an
 * ongoing third visual. Every activation then appends one basic die per stack, each followed by a
 * boost die when the owner is boosted. The first activation also queues an end coroutine that
 * releases the ongoing visual and clears corruptedRiposteActivated. While that flag is set, later
 * activations only append dice.
 */
using System.Collections;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CorruptedRiposteEffect", menuName = "Data/Battle/Effects/Enemy/CorruptedRiposte Effect")]
    public class CorruptedRiposteEffect : Effect
    {
        [SerializeField] private float lightningStartPositionY = 6f;
        [SerializeField] private float initialDelay = 0.3f;
        [SerializeField] private float delayToSpawnLightningVFX = 0.3f;
        [SerializeField] private float delayToPlayDieAfterVFX = 0.2f;
        [SerializeField] private float delayToPlaySecondDieAndOn = 0.3f;

        /// <summary>
        /// Runtime state on the asset. It holds the ongoing visual created in setup and released in
        /// CorruptedRipostedEnd, and whether a sequence is already queued.
        /// </summary>
        [System.NonSerialized] private GameObject constantVFXGameObjectDuringThunderingRiposte;
        [System.NonSerialized] private bool corruptedRiposteActivated;

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            corruptedRiposteActivated = false;
        }

        public override int ActivateEffectWithSource(int effectAmount, GameObject effectOwner, GameObject source)
        {
            if (!corruptedRiposteActivated)
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAfterAction(CorruptedRiposteSetup(effectOwner));
            }

            CorruptedAnimalActivation corruptedAnimalActivation = effectOwner.GetComponent<CorruptedAnimalActivation>();
            // With two stacks and a boosted owner, the queue gets basic, boost, basic, boost. Only
            // the first basic die skips the leading delay.
            for (int i = 0; i < effectAmount; i++)
            {
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAfterAction(CorruptedRipostedBasicDieActivation(effectOwner, i == 0));
                if (corruptedAnimalActivation.IsBoosted)
                {
                    ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAfterAction(CorruptedRipostedBoostDieActivation(effectOwner));
                }
            }

            // The flag is set only after the loop, so this check sees the same value as the first
            // one. The end coroutine is therefore queued once per sequence, together with its
            // setup.
            if (!corruptedRiposteActivated)
            {
                corruptedRiposteActivated = true;
                ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState.EnqueueAfterAfterAction(CorruptedRipostedEnd());
                ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState);
            }
            return effectAmount;
        }

        private IEnumerator CorruptedRiposteSetup(GameObject effectOwner)
        {
            yield return new WaitForSeconds(initialDelay);
            effectOwner.GetComponent<CorruptedAnimalEffects>().IsEffectActive(this, true, true);

            if (IsThirdVFXEnabled())
            {
                constantVFXGameObjectDuringThunderingRiposte = GetThirdVFX(0f);
                constantVFXGameObjectDuringThunderingRiposte.GetComponent<ParticleEmissionController>().SetActive(true);

                // The lightning delay is waited only when the ongoing visual was spawned.
                yield return new WaitForSeconds(delayToSpawnLightningVFX);
            }
        }

        private IEnumerator CorruptedRipostedBasicDieActivation(GameObject effectOwner, bool first)
        {
            if (!first)
            {
                // Later basic dice wait delayToPlaySecondDieAndOn to space the strikes; boost dice
                // always wait it.
                yield return new WaitForSeconds(delayToPlaySecondDieAndOn);
            }

            if (IsSecondVFXEnabled())
            {
                SpawnCorruptedRiposteLightningVFX(effectOwner);

                yield return new WaitForSeconds(delayToPlayDieAfterVFX);
            }
       
            CorruptedAnimalActivation corruptedAnimalActivation = effectOwner.GetComponent<CorruptedAnimalActivation>();

            // Yields the activation itself, so this queued step ends only after the die activation
            // finishes.
            yield return corruptedAnimalActivation.BasicDiceActivation(AnimationType.Attack);
        }

        private IEnumerator CorruptedRipostedBoostDieActivation(GameObject effectOwner)
        {
            yield return new WaitForSeconds(delayToPlaySecondDieAndOn);

            if (IsSecondVFXEnabled())
            {
                SpawnCorruptedRiposteLightningVFX(effectOwner);

                yield return new WaitForSeconds(delayToPlayDieAfterVFX);
            }

            CorruptedAnimalActivation corruptedAnimalActivation = effectOwner.GetComponent<CorruptedAnimalActivation>();

            yield return corruptedAnimalActivation.BoostDiceActivation(AnimationType.Attack);
        }

        private void SpawnCorruptedRiposteLightningVFX(GameObject effectOwner)
        {
            // Keeps the owner's x but uses the fixed lightningStartPositionY. The spawned visual's
            // first child's first child is moved to that point, while the root stays at the owner.
            Vector2 vfxPosition = new Vector2(GetVFXOwnerPosition(effectOwner).x, lightningStartPositionY);

            PlayEffectActivationSFX();
            GetSecondVFX(GetVFXOwnerPosition(effectOwner), 3f).transform.GetChild(0).GetChild(0).position = vfxPosition;
        }

        private IEnumerator CorruptedRipostedEnd()
        {
            if (constantVFXGameObjectDuringThunderingRiposte != null)
            {
                // Short pause before emission stops. The object is then handed to the pool with a
                // 5-second delay.
                yield return new WaitForSeconds(0.2f);
                constantVFXGameObjectDuringThunderingRiposte.GetComponent<ParticleEmissionController>().SetActive(false);
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(constantVFXGameObjectDuringThunderingRiposte, 5f);
            }

            // Clearing the flag lets the next activation queue a fresh setup and end.
            corruptedRiposteActivated = false;
        }
    }
}
