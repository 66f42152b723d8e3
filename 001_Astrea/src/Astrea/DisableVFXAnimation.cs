using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Stops the particles of a VFX, letting the live ones fade out, then turns the VFX off.
    /// </summary>
    public class DisableVFXAnimation : MonoBehaviour
    {
        [SerializeField] private ParticleSystem[] particleSystems = new ParticleSystem[0];
        [SerializeField] private float delayToDisable = 1f;

        public void DisableVFX()
        {
            for (int i = 0; i < particleSystems.Length; i++)
            {
                particleSystems[i].Stop();
            }

            Invoke(nameof(DisableGameObject), delayToDisable);
        }

        private void DisableGameObject()
        {
            gameObject.SetActive(false);
        }
    }
}
