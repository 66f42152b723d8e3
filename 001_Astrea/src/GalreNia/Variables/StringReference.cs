/*
 * A ScriptableObject asset that holds a string. SetValue replaces the string when either
 * externalSet or allowBothSets is true; otherwise it logs the refusal and keeps the current text.
 */
using NaughtyAttributes;
using UnityEngine;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/String Reference")]
    public class StringReference : ScriptableObject
    {
        [Header("Variable")]
        [SerializeField] [HideIf("allowBothSets")] private bool externalSet = false;
        [SerializeField] private bool allowBothSets = false;
        [SerializeField] [HideIf("externalSet")] private string value;

        public string Value => value;

        public void SetExternalSet(bool value)
        {
            externalSet = value;
        }

        public void SetValue(string value)
        {
            // Either flag is enough. SetExternalSet changes only externalSet, so it cannot block
            // setting while allowBothSets is on.
            if (externalSet||allowBothSets)
            {
                Debug.LogFormat("Setting StringReference Value to {0}", value);
                this.value = value;
            }
            else
            {
                Debug.Log($"Cannot set {name} from external source, because bool externalSet is false");
            }
        }
    }
}
