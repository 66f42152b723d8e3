/*
 * Particle trail that tracks a given transform. Initialize sets the layer and the target, turns
 * emission and glow on with the trail hidden, and enables the component so that Update copies the
 * target's position each frame. StoreParticles reverses this and hands the object back to the pool
 * after 1.5 seconds.
 */
using UnityEngine;

namespace Astrea
{
    public class DiceTrailDragging : MonoBehaviour
    {
        [Header("Values")]
        [SerializeField] private float stopFollowingMouseParticlesEmissionRate;

        [Header("Components")]
        [SerializeField] private ParticleEmissionController particleEmissionController;
        [SerializeField] private ParticleSystem glow;
        [SerializeField] private ParticleSystem particles;
        [SerializeField] private ParticleSystem trail;

        private Transform gameObjectToFollow;

        public void Initialize(Transform gameObjectToFollow, int layerIndex)
        {
            transform.SetLayerAndChildLayers(layerIndex);

            this.gameObjectToFollow = gameObjectToFollow;

            particleEmissionController.SetActive(true);
            SetActiveTrail(false);
            SetActiveGlow(true);
            // Update reads gameObjectToFollow, so the component is enabled only after the target
            // has been assigned.
            enabled = true;
        }        

        private void Update()
        {
            transform.position = gameObjectToFollow.position;
        }

        public void SetActiveGlow(bool value)
        {
            glow.gameObject.SetActive(value);
        }

        public void SetActiveTrail(bool value)
        {
            trail.gameObject.SetActive(value);
        }

        public void StopFollowingMouseParticlesEmissionRate()
        {
            // Changes only the rate of the particles system and leaves glow and trail untouched.
            particleEmissionController.ChangeSpecificParticleEmissionRate(particles, stopFollowingMouseParticlesEmissionRate);
        }

        public void StoreParticles()
        {
            particleEmissionController.SetActive(false);
            enabled = false;
            PoolHandler.Instance.StoreObject(gameObject, 1.5f);
        }

        public void SetParticlesLayer(int layerIndex)
        {
            transform.SetLayerAndChildLayers(layerIndex);
        }
    }
}
