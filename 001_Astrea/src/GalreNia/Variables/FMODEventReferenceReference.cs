/*
 * Asset holding one FMOD EventReference that PlaySFX fires as a one-shot sound. Code can replace
 * the reference only after SetExternalSet(true); before that, the inspector-assigned event stays.
 */
using UnityEngine;
using FMODUnity;
using NaughtyAttributes;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/FMODEventReference Reference")]
    public class FMODEventReferenceReference : ScriptableObject
    {
         #region Variables
        [Header("Variable")]
        [SerializeField] bool externalSet=false;
        
        [SerializeField][HideIf("externalSet")] EventReference value;
        [Header("Debug")]
        [SerializeField] bool verbose=false;
        #endregion
        #region Getters
        public EventReference Value { get => value;}
        #endregion
        #region Setters
        public void SetExternalSet(bool value) {externalSet=value;}
        /// <summary>
        /// Ignored while externalSet is false, so call SetExternalSet(true) first.
        /// </summary>
        public void SetValue(EventReference value)
        {
            if(externalSet)this.value = value;
        }
        #endregion

        /// <summary>
        /// Plays whatever event value holds at call time, at the FMOD call's default position.
        /// </summary>
        public void PlaySFX(){RuntimeManager.PlayOneShot(value);}
       
    }
}
