/*
 * An int variable asset that is also a GameEvent of int. SetValue accepts a new value when
 * externalSet or allowBothSets is on, while ChangeAmount checks externalSet alone. Both methods
 * raise the resulting value.
 */
using NaughtyAttributes;
using GalreNia.Events;
using UnityEngine;


namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/Int Reference")]
    public class IntReference : GameEvent<int>
    {
        [Header("Variable")]
        [SerializeField] [HideIf("allowBothSets")] private bool externalSet = false;
        [SerializeField] private bool allowBothSets = false;
        /// <summary>
        /// This field has no HideIf, so it stays visible in the Inspector whatever the flags are.
        /// </summary>
        [SerializeField] private int value;

        public int Value => value;

        public void SetValue(int value)
        {
            if (externalSet||allowBothSets)
            {
                this.value = value;
                Raise(value);
            }
            else
            {
                Debug.Log($"Cannot set {name} from external source, because bool externalSet is false");
            }
        }

        public void ChangeAmount(int amount)
        {
            // Only externalSet is tested here. With allowBothSets on and externalSet off, SetValue
            // works but ChangeAmount only logs.
            if (externalSet)
            {
                // The amount is added to the current value. For example, a value of 5 with
                // ChangeAmount(-2) becomes 3, and 3 is raised.
                value += amount;
                Raise(value);
            }
            else
            {
                Debug.Log($"Cannot set {name} from external source, because bool externalSet is false");
            }
        }
    }
}
