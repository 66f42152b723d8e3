/*
 * Invokes a configured UnityEvent only if VFXHandler reports effects enabled at the time of the
 * call, and can also invoke it once in Start.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Astrea
{
    public class UnityEventWithVFXEnabledCheck : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent unityEvent;

        [SerializeField]
        private bool invokeUnityEventOnStart;

        private void Start()
        {
            if (invokeUnityEventOnStart) { InvokeUnityEvent(); }
        }

        public void InvokeUnityEvent()
        {
            // The VFX setting is checked on every call, so a change takes effect the next time the
            // event is invoked.
            if(ReferenceSingleton<GalreNia.VFXHandler>.Instance.IsVFXEnabled())
            {
                unityEvent.Invoke();
            }
        }
    }
}
