/*
 * On enable, publishes a ZoomableInstance into a ZoomableInstanceReference asset, then destroys
 * this component. The instance is taken from this object or, when the flag is set, from another
 * chosen object.
 */
using UnityEngine;
using Astrea;
using NaughtyAttributes;

namespace GalreNia.Variables
{
    public class AssignZoomableInstance : MonoBehaviour
    {
        #region Variables
        [SerializeField] ZoomableInstanceReference zoomableInstanceReference;
        [SerializeField] bool getZoomableInstanceOnOtherGameObject=false;
        [SerializeField][ShowIf("getZoomableInstanceOnOtherGameObject")] GameObject zoomableInstanceOnOtherGameObject;
        #endregion
        private void OnEnable()
        {
            // SetValue is ignored unless the reference asset has externalSet on, and GetComponent
            // gives null when the object has no ZoomableInstance.
            if(getZoomableInstanceOnOtherGameObject)zoomableInstanceReference.SetValue(zoomableInstanceOnOtherGameObject.GetComponent<ZoomableInstance>());
            else zoomableInstanceReference.SetValue(GetComponent<ZoomableInstance>());
            Destroy(this);
        }
    }
}
