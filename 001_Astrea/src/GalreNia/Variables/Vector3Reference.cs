/*
 * A ScriptableObject asset that holds a Vector3. SetValue writes a new vector only while
 * externalSet is true; otherwise it logs the refusal and leaves the stored vector as it was.
 */
using NaughtyAttributes;
using UnityEngine;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/Vector3 Reference")]
    public class Vector3Reference : ScriptableObject
    {
        [Header("Variable")]
        [SerializeField] private bool externalSet = false;

        /// <summary>
        /// NaughtyAttributes hides this field in the Inspector when externalSet is on, so the value
        /// is not edited there by hand.
        /// </summary>
        [SerializeField] [HideIf("externalSet")] private Vector3 value;

        public Vector3 Value => value;

        public void SetExternalSet(bool value)
        {
            externalSet = value;
        }

        public void SetValue(Vector3 value)
        {
            if (externalSet)
            {
                Debug.LogFormat("Setting Vector3 Value to {0}", value);
                this.value = value;
            }
            else
            {
                Debug.Log($"Cannot set {name} from external source, because bool externalSet is false");
            }
        }
    }
}
