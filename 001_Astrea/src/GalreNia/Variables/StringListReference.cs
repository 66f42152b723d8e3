/*
 * A ScriptableObject asset that holds a list of strings. SetValue swaps in a new list only while
 * externalSet is true; otherwise it logs the refusal and keeps the current list.
 */
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/String List Reference")]
    public class StringListReference : ScriptableObject
    {
        [Header("Variable")]
        [SerializeField] private bool externalSet = false;

        [SerializeField] [HideIf("externalSet")] private List<string> value;

        /// <summary>
        /// Value returns the stored list itself, so callers can change its items directly without
        /// going through SetValue.
        /// </summary>
        public List<string> Value => value;

        public void SetExternalSet(bool value)
        {
            externalSet = value;
        }

        public void SetValue(List<string> value)
        {
            if (externalSet)
            {
                Debug.LogFormat("Setting StringListReference Value to {0}", value);
                // The caller's list object is stored, not a copy, so later edits to it by the
                // caller show up here.
                this.value = value;
            }
            else
            {
                Debug.Log($"Cannot set {name} from external source, because bool externalSet is false");
            }
        }
    }
}
