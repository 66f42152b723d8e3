using UnityEngine;

namespace Astrea
{
    // Turns the emission of every particle system under this VFX on or off, letting live
    // particles fade out instead of vanishing.
    public class ParticleEmissionController : MonoBehaviour
    {
        [SerializeField] private ParticleSystem[] particleSystems;

        private ParticleSystem[] ParticleSystems
        {
            get
            {
                if (particleSystems == null || particleSystems.Length == 0)
                    particleSystems = GetComponentsInChildren<ParticleSystem>(true);
                return particleSystems;
            }
        }

        /// <summary>
        /// Turns emission on and plays, or turns it off and stops.
        /// </summary>
        public void SetActive(bool active)
        {
            ParticleSystem[] systems = ParticleSystems;
            for (int i = 0; i < systems.Length; i++)
            {
                ParticleSystem.EmissionModule emission = systems[i].emission;
                emission.enabled = active;
                if (active) systems[i].Play();
                else systems[i].Stop();
            }
        }

        /// <summary>
        /// Only the emission module is switched; the systems keep playing.
        /// </summary>
        public void SetActiveEmissionModule(bool active)
        {
            ParticleSystem[] systems = ParticleSystems;
            for (int i = 0; i < systems.Length; i++)
            {
                ParticleSystem.EmissionModule emission = systems[i].emission;
                emission.enabled = active;
            }
        }

        public void ChangeSpecificParticleEmissionRate(ParticleSystem particles, float rate)
        {
            ParticleSystem.EmissionModule emission = particles.emission;
            emission.rateOverTime = rate;
        }

        /// <summary>
        /// Clears the live particles and plays again from the start.
        /// </summary>
        public void RewindParticles()
        {
            ParticleSystem[] systems = ParticleSystems;
            for (int i = 0; i < systems.Length; i++)
            {
                systems[i].Clear();
                systems[i].Play();
            }
        }
    }
}
