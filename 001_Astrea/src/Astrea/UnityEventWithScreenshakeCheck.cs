/*
 * Invokes a configured UnityEvent only while screen shake is enabled. The setting is loaded from
 * the save system in Start and can then be changed through OnScreenShakeToggle.
 */
using GalreNia;
using UnityEngine;
using UnityEngine.Events;
using static UnityEngine.Events.UnityEvent;

namespace Astrea
{
    [RequireComponent(typeof(GalreNia.Events.BoolListener))]
    public class UnityEventWithScreenshakeCheck : MonoBehaviour
    {
        [SerializeField]
        private SaveSystem saveSystem;

        [SerializeField]
        private UnityEvent unityEvent;

        /// <summary>
        /// This is false until Start runs, so InvokeUnityEvent does nothing before the saved
        /// setting is loaded.
        /// </summary>
        private bool screenShakeEnabled;

        private void Start()
        {
            screenShakeEnabled = saveSystem.LoadScreenShake();
        }

        public void InvokeUnityEvent()
        {
            if(screenShakeEnabled)
            {
                unityEvent.Invoke();
            }
        }

        public void OnScreenShakeToggle(bool enabled)
        {
            screenShakeEnabled = enabled;
        }
    }
}
