/*
 * A bool variable asset that is also a GameEvent of bool. Setting the value broadcasts it, and
 * SetValue is allowed when either externalSet or allowBothSets is on.
 */
using NaughtyAttributes;
using UnityEngine;
using GalreNia.Events;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/Bool Reference")]
    public class BoolReference : GameEvent<bool>
    {
        [Header("Variable")]
        [SerializeField] [HideIf("allowBothSets")] private bool externalSet = false;
        [SerializeField] private bool allowBothSets = false;
        [SerializeField] [HideIf("externalSet")] private bool value;

        public bool Value => value;

        public void SetValue(bool value)
        {
            if (externalSet || allowBothSets)
            {
                // The value is stored before Raise, so anything that reads Value during the raise
                // sees the new state.
                this.value = value;
                Raise(value);
            }
            else
            {
                Debug.Log($"Cannot set {name} from external source, because bool externalSet is false");
            }
        }
    }
}
