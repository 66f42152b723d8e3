/*
 * Flies a dice particle effect from a start point to the player along an arc, then optionally
 * spawns a pooled burst effect and finally returns itself to the pool. Initialize drives the whole
 * sequence as nested callbacks: a first delay, the arc movement, the arrival step, a second delay,
 * and then the caller's callback. Subclasses hook in through the two virtual methods, one called
 * as the sequence starts and one when the arc finishes. All pooling goes through the shared
 * PoolHandler singleton, and the player's position comes from the BattleHandler singleton.
 */
using GalreNia;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea
{
    public class DiceToPlayerToBurstVFX : MonoBehaviour
    {
        [Header("Dice To Player")]
        [SerializeField]
        private float diceToPlayerDelay;
        [SerializeField]
        private AnimationCurve diceToPlayerMovementCurve;
        [SerializeField]
        private float diceToPlayerMovementDuration;
        [SerializeField]
        private float diceToPlayerHeight;
        [SerializeField]
        private float afterDiceToPlayerDelay;
        [SerializeField]
        private Vector3 playerPositionAdjustment;

        [Header("Dice To Player Particles")]
        [SerializeField]
        protected ParticleSystem diceToPlayerParticleSystem;
        [SerializeField]
        private ParticleEmissionController diceToPlayerParticleEmissionController;

        [Header("Burst VFX")]
        [SerializeField]
        private GameObject burstVFXPrefab;

        /// <summary>
        /// Emission is switched on before anything waits, so particles show at the start point
        /// during diceToPlayerDelay. The callback passed in runs after the second delay, before
        /// emission is switched off and the object is stored.
        /// </summary>
        public void Initialize(Vector3 position, bool spawnBurst, Action afterDiceToPlayerActionAfterDelay)
        {
            transform.position = position;

            diceToPlayerParticleEmissionController.SetActive(true);

            InitializeParticle();

            InvokeAlternatives.Invoke(this, diceToPlayerDelay, () =>
            {
                // The player's position is read inside the delayed callback, not when Initialize
                // is called, so the arc aims at where the player is once the first delay has
                // passed, shifted by playerPositionAdjustment.
                Vector3 playerPlayerTransform = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.transform.position
                + playerPositionAdjustment;

                // The arc starts from the effect's current position and uses diceToPlayerHeight
                // for its peak; the lambda passed last holds everything that follows the flight.
                StartCoroutine(CoroutineUtility.MoveRoutineWithArc(diceToPlayerMovementDuration,
                                    diceToPlayerMovementCurve, null, transform, transform.position, 
                                    playerPlayerTransform, diceToPlayerHeight, () =>
                {
                    ParticleArrivedOnPlayer();

                    // With spawnBurst false, the effect still reaches the player and still runs
                    // ParticleArrivedOnPlayer, but no burst object is requested.
                    if (spawnBurst)
                    {
                        SpawnBurst();
                    }

                    InvokeAlternatives.Invoke(this, afterDiceToPlayerDelay, () =>
                    {
                        // Callback
                        afterDiceToPlayerActionAfterDelay?.Invoke();                        

                        // VFX
                        diceToPlayerParticleEmissionController.SetActive(false);

                        // Emission is turned off before the object goes back to the pool, so a
                        // reused instance starts with emission off until Initialize switches it on
                        // again.
                        ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject, 2);
                    });
                }));
            });            
        }

        /// <summary>
        /// If the pool has nothing for the prefab's name, a pool is registered for the prefab and
        /// the request is made once more, so the first burst of a kind still spawns.
        /// </summary>
        private void SpawnBurst()
        {
            var burst = ReferenceSingleton<PoolHandler>.Instance.GetObject(burstVFXPrefab.name, transform.position, 4);

            if(burst == null)
            {
                ReferenceSingleton<PoolHandler>.Instance.AddPool(burstVFXPrefab);
                ReferenceSingleton<PoolHandler>.Instance.GetObject(burstVFXPrefab.name, transform.position, 4);
            }
        }

        /// <summary>
        /// Empty hooks: subclasses can set up their particles here when the sequence begins, and
        /// react in ParticleArrivedOnPlayer when the arc completes.
        /// </summary>
        protected virtual void InitializeParticle()
        {

        }

        protected virtual void ParticleArrivedOnPlayer()
        {

        }
    }
}
