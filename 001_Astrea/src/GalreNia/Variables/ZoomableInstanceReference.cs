/*
 * Asset holding one ZoomableInstance, which AssignZoomableInstance fills through SetValue. The
 * write only takes effect after SetExternalSet(true); otherwise the inspector value stays.
 */
using UnityEngine;
using Astrea;
using NaughtyAttributes;

namespace GalreNia.Variables
{
    [CreateAssetMenu(menuName = "Variables References/ZoomableInstance Reference")]
    public class ZoomableInstanceReference : ScriptableObject
    {
        #region Variables
        [Header("Variable")]
        [SerializeField] bool externalSet=false;
        /// <summary>
        /// Hidden in the inspector once externalSet is on, because the value then comes from code.
        /// </summary>
        [SerializeField][HideIf("externalSet")] ZoomableInstance value;
         [Header("Debug")]
        [SerializeField] bool verbose=false;
        #endregion
        #region Getters
        public ZoomableInstance Value { get => value;}
        #endregion
        #region Setters
        public void SetExternalSet(bool value) {externalSet=value;}
        /// <summary>
        /// Does nothing, without any warning, while externalSet is false.
        /// </summary>
        public void SetValue(ZoomableInstance value)
        {
            if(externalSet)this.value = value;
        }
        #endregion
       
    }
}
