/*
 * A float variable asset that is also a GameEvent of float. A successful SetValue stores the new
 * value and raises it to listeners, and it succeeds only when externalSet is true.
 */
using NaughtyAttributes;
using GalreNia.Events;
using UnityEngine;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/Float Reference")]
    public class FloatReference : GameEvent<float>
    {
        [Header("Variable")]
        [SerializeField] private bool externalSet = false;

        [SerializeField] [HideIf("externalSet")] private float value;

        public float Value => value;

        public void SetValue(float value)
        {
            if (externalSet)
            {
                this.value = value;
                // Raise comes after the store, so listeners that read Value during the raise see
                // the new number.
                Raise(value);
            }
            else
            {
                Debug.Log($"Cannot set {name} from external source, because bool externalSet is false");
            }
        }
    }
}
