/*
 * A ScriptableObject asset that holds a BattleAction at runtime only. SetValue stores an action
 * only while externalSet is true; otherwise it logs the refusal and leaves the value unchanged.
 */
using NaughtyAttributes;
using UnityEngine;
using Astrea.BattleActions;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/BattleAction Reference")]
    public class BattleActionReference : ScriptableObject
    {
        [Header("Variable")]
        [SerializeField] private bool externalSet = false;

        /// <summary>
        /// Because this field is NonSerialized, it is never saved to the asset. It reads as null
        /// until a SetValue call succeeds.
        /// </summary>
        [System.NonSerialized] [HideIf("externalSet")] private BattleAction value;

        public BattleAction Value => value;

        public void SetExternalSet(bool value)
        {
            externalSet = value;
        }

        public void SetValue(BattleAction value)
        {
            if (externalSet)
            {
                Debug.LogFormat("Setting BattleAction Value to {0}", value);
                this.value = value;
            }
            else
            {
                Debug.Log($"Cannot set {name} from external source, because bool externalSet is false");
            }
        }
    }
}
