/*
 * A ScriptableObject asset that holds a Color. SetValue writes the color only when externalSet is
 * true; otherwise it logs the refusal and keeps the current color.
 */
using NaughtyAttributes;
using UnityEngine;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/Color Reference")]
    public class ColorReference : ScriptableObject
    {
        [Header("Variable")]
        [SerializeField] private bool externalSet = false;

        /// <summary>
        /// NaughtyAttributes hides this field in the Inspector when externalSet is on, so the value
        /// is not edited there by hand.
        /// </summary>
        [SerializeField] [HideIf("externalSet")] private Color value;

        public Color Value => value;

        public void SetExternalSet(bool value)
        {
            externalSet = value;
        }

        public void SetValue(Color value)
        {
            if (externalSet)
            {
                Debug.LogFormat("Setting ColorReference Value to {0}", value);
                this.value = value;
            }
            else
            {
                Debug.Log($"Cannot set {name} from external source, because bool externalSet is false");
            }
        }
    }
}
