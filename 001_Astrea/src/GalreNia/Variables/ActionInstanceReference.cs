/*
 * Asset holding one ActionInstance that code may overwrite only after SetExternalSet(true). Until
 * then, SetValue is ignored and the inspector-assigned value stays.
 */
using UnityEngine;
using Astrea;
using NaughtyAttributes;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/ActionInstance Reference")]
    public class ActionInstanceReference : ScriptableObject {
        #region Variables
        [Header("Variable")]
        [SerializeField] bool externalSet=false;
        /// <summary>
        /// Hidden in the inspector once externalSet is on, because the value then comes from code.
        /// </summary>
        [SerializeField][HideIf("externalSet")] ActionInstance value;
         [Header("Debug")]
        [SerializeField] bool verbose=false;
        #endregion
        #region Getters
        public ActionInstance Value { get => value;}
        #endregion
        #region Setters
        public void SetExternalSet(bool value) {externalSet=value;}
        /// <summary>
        /// Does nothing, without any warning, while externalSet is false.
        /// </summary>
        public void SetValue(ActionInstance value)
        {
            if(externalSet)this.value = value;
        }
        #endregion
       
    }
}
