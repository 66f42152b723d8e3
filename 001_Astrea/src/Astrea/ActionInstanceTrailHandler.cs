/*
 * Manages the pooled trail effect of one action instance, holding at most one DiceTrailDragging at
 * a time. SpawnTrail takes an object from the pool by prefab name, using the must-use prefab when
 * the outline handler reports MustUse, and binds it to this transform. StoreTrail returns its
 * particles and drops the reference, so the next spawn gets a new one.
 */
using UnityEngine;

namespace Astrea
{
    public class ActionInstanceTrailHandler : MonoBehaviour
    {
        [Header("VFX")]
        [SerializeField]
        private GameObject diceTrailDraggingPrefab;
        [SerializeField]
        private GameObject diceTrailDraggingMustUsePrefab;
        
        [Header("Components")]
        [SerializeField]
        private ActionInstanceOutlineHandler actionInstanceOutlineHandler;
        
        protected DiceTrailDragging diceTrailDragging;

        public void OnGoBackToOriginalPositionAnimation(int layerIndex)
        {
            // When no trail exists, one is spawned first, so glow and emission are switched off
            // either way.
            if (diceTrailDragging != null)
            {
                diceTrailDragging.SetActiveGlow(false);
                diceTrailDragging.StopFollowingMouseParticlesEmissionRate();
                return;
            }
            
            SpawnTrail(layerIndex);
            diceTrailDragging.SetActiveGlow(false);
            diceTrailDragging.StopFollowingMouseParticlesEmissionRate();
        }

        public void OnDisposeAction()
        {
            // Without a live trail there is nothing to do; otherwise mouse-follow emission stops
            // and the trail itself stays on.
            if (diceTrailDragging == null)
            {
                return;
            }
            
            diceTrailDragging.StopFollowingMouseParticlesEmissionRate();
            diceTrailDragging.SetActiveTrail(true);
        }

        public void StoreTrail()
        {
            if (diceTrailDragging != null)
            {
                diceTrailDragging.StoreParticles();
                // Cleared so the null guards in the other methods treat the trail as gone.
                diceTrailDragging = null;
            }
        }

        public void SpawnTrail(int layerIndex)
        {
            GameObject diceTrail = diceTrailDraggingPrefab;
            if (actionInstanceOutlineHandler.MustUse)
            {
                diceTrail = diceTrailDraggingMustUsePrefab;
            }
            
            // The pool is keyed by the prefab's name.
            GameObject diceTrailDraggingGameObject = ReferenceSingleton<PoolHandler>.Instance.GetObject(diceTrail.name, transform.position);
            diceTrailDragging = diceTrailDraggingGameObject.GetComponent<DiceTrailDragging>();
            diceTrailDragging.Initialize(transform, layerIndex);
        }

        public void TryDiscardDiceFromTraySetTrailEmissionRate()
        {
            // Only spawns when no trail exists; an existing trail is left as it is.
            if (diceTrailDragging == null)
            {
                SpawnTrail(6);
                
                diceTrailDragging.StopFollowingMouseParticlesEmissionRate();
                diceTrailDragging.SetActiveGlow(true);
                diceTrailDragging.SetActiveTrail(true);
            }
        }

        /// <summary>
        /// Expects a spawned trail; there is no null guard here.
        /// </summary>
        public void SetActiveGlow(bool toggle)
        {
            diceTrailDragging.SetActiveGlow(toggle);
        }

        public void KillTrail()
        {
            if (diceTrailDragging == null)
            {
                return;
            }
            
            // Glow and trail are turned off before the particles are stored.
            diceTrailDragging.SetActiveGlow(false);
            diceTrailDragging.SetActiveTrail(false);
            StoreTrail();
        }
        
        /// <summary>
        /// Also expects a spawned trail.
        /// </summary>
        public void SetParticlesLayer(int layerIndex)
        {
            diceTrailDragging.SetParticlesLayer(layerIndex);
        }
    }
}
