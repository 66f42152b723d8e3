/*
 * Runs a particle trail that follows a given transform each frame, and switches its emission on
 * and off without losing the rates set up in the editor. Awake records the trail, particle and
 * glow rates (plus the epic sparks rate when epic is set) and disables the component. Initialize
 * then picks a layer, turns emission back on and enables Update. The glow can be stopped on its
 * own while the trail keeps emitting. Both store methods zero the trail emission, stop following
 * and hand the object back to the pool.
 */
using GalreNia;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    public class DiceTrail : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField]
        private ParticleSystem trail;        
        [SerializeField]
        private ParticleSystem particles;

        [SerializeField]
        private ParticleSystem glow;

        [Header("Epic")]
        [SerializeField]
        private bool epic;
        [SerializeField, ShowIf(nameof(epic))]
        private ParticleSystem epicSparks;


        /// <summary>
        /// Indexed like particleSystems (trail, then particles), so ToggleEmission can restore each
        /// system's own starting rate.
        /// </summary>
        private float[] defaultEmissionRates = new float[0];
        private float defaultEpicSparksEmissionRate;

        /// <summary>
        /// Builds a new array on each access; the fixed order, trail then particles, is what ties
        /// each system to its slot in defaultEmissionRates.
        /// </summary>
        private ParticleSystem[] particleSystems => new ParticleSystem[] { trail, particles };

        private Transform gameObjectToFollow;

        private float defaultGlowEmissionRate;      

        private void Awake()
        {
            // Update dereferences gameObjectToFollow, which is only set in Initialize, so the
            // component stays disabled until then.
            enabled = false;
            defaultEmissionRates = new float[particleSystems.Length];

            for (int i = 0; i < particleSystems.Length; i++)
            {
                // Only the curve's constant value is recorded, and the toggles later write that
                // constant back.
                defaultEmissionRates[i] = particleSystems[i].emission.rateOverTime.constant;
            }

            defaultGlowEmissionRate = glow.emission.rateOverTime.constant;
            
            if(epic)
            {
                // Epic sparks are only read when epic is set, so epicSparks may be left unassigned
                // on non-epic trails.
                defaultEpicSparksEmissionRate = epicSparks.emission.rateOverTime.constant;
            }
        }

        public void Initialize(Transform gameObjectToFollow)
        {
            this.gameObjectToFollow = gameObjectToFollow;
            enabled = true;

            // Layer mapping by the followed object's layer: 9 gives 6, 10 keeps 10, and any other
            // layer gives 0; children are set too.
            if (gameObjectToFollow.gameObject.layer == 9)
            {
                transform.SetLayerAndChildLayers(6);
            }
            else if(gameObjectToFollow.gameObject.layer == 10)
            {
                transform.SetLayerAndChildLayers(10);
            }
            else
            {
                transform.SetLayerAndChildLayers(0);
            }

            ToggleEmission(true);
            ToggleGlowEmission(true);

            // The particles child is reactivated here, so a pooled trail shows its particles again
            // when reused.
            particles.gameObject.SetActive(true);
        }

        public void StopGlow() => ToggleGlowEmission(false);
        private void Update() => transform.position = gameObjectToFollow.position;

        private void ToggleGlowEmission(bool value)
        {
            var glowEmission = glow.emission;
            // EmissionModule is a struct view onto the particle system, so assigning through the
            // local copy changes the live system.
            glowEmission.rateOverTime = value ? defaultGlowEmissionRate : 0;

            if(epic)
            {
                var epicSparksEmission = epicSparks.emission;
                epicSparksEmission.rateOverTime = value ? defaultEpicSparksEmissionRate : 0;
            }            
        }

        private void ToggleEmission(bool value)
        {
            for (int i = 0; i < particleSystems.Length; i++)
            {
                var ps = particleSystems[i];
                var emissions = ps.emission;
                emissions.rateOverTime = value ? defaultEmissionRates[i] : 0;
            }
        }

        /// <summary>
        /// Only the trail and particles emission is zeroed here; the glow keeps the rate it had
        /// unless StopGlow was called first. StoreObject is passed 1.5f.
        /// </summary>
        public void StoreParticles()
        {
            ToggleEmission(false);

            enabled = false;

            ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject, 1.5f);
        }

        /// <summary>
        /// Same as StoreParticles except that StoreObject is called without the 1.5f argument.
        /// </summary>
        public void StoreParticlesPreviews()
        {
            ToggleEmission(false);

            enabled = false;

            ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
        }
    }
}
