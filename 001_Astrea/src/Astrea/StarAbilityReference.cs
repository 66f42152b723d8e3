/*
 * Holds one StarAbility in an asset that other code reads through Value. SetValue writes the value
 * only when externalSet is ticked; otherwise it logs the asset name and ignores the write.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(menuName = "Variables References/Astrea/Star Ability Reference")]
    public class StarAbilityReference : ScriptableObject
    {
        [Header("Variable")]
        [SerializeField] bool externalSet;
        /// <summary>
        /// The inspector hides this field while externalSet is on, because SetValue then supplies
        /// the value.
        /// </summary>
        [SerializeField] [HideIf("externalSet")] StarAbility value;
        public StarAbility Value { get => value; }

        public void SetValue(StarAbility value)
        {
            if (externalSet)
            {
                this.value = value;
            }
            else
            {
                Debug.Log($"Cannot set {name} from external source, because bool externalSet is false");
            }
        }
    }
}
