/*
 * Shows this object only while the global VFX setting is on, and forwards disable requests to
 * DisableVFXAnimation.
 */
using UnityEngine;

namespace Astrea
{
    using GalreNia;

    public class UnlockableVFX : MonoBehaviour
    {
        [SerializeField] private DisableVFXAnimation disableVFXAnimation;
        public void TryActivateUnlockableVFX()
        {
            // The setting is checked on every call, so the object hides again if effects have been
            // switched off.
            if(VFXHandler.Instance.IsVFXEnabled())
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

        public void OnDisableUnlockableVFXParticleEmissionController()
        {
            disableVFXAnimation.DisableVFX();
        }
    }
}
