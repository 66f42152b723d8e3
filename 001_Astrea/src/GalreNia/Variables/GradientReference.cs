/*
 * A ScriptableObject asset that holds a Gradient. SetValue replaces the gradient only while
 * externalSet is true; otherwise it logs the refusal and keeps the old gradient.
 */
using NaughtyAttributes;
using UnityEngine;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/Gradient Reference")]
    public class GradientReference : ScriptableObject
    {
        [Header("Variable")]
        [SerializeField] private bool externalSet = false;

        /// <summary>
        /// NaughtyAttributes hides this field in the Inspector once externalSet is turned on.
        /// </summary>
        [SerializeField] [HideIf("externalSet")] private Gradient value;

        public Gradient Value => value;

        public void SetExternalSet(bool value)
        {
            externalSet = value;
        }

        public void SetValue(Gradient value)
        {
            if (externalSet)
            {
                Debug.LogFormat("Setting Gradient Value to {0}", value);
                // Gradient is a class, so the caller's object itself is stored, and later changes
                // to it appear through Value.
                this.value = value;
            }
            else
            {
                Debug.Log($"Cannot set {name} from external source, because bool externalSet is false");
            }
        }
    }
}
