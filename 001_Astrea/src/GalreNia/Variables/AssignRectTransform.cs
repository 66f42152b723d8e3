using UnityEngine;

namespace GalreNia.Variables
{
    //Used to fill the RectTransformReferences (Scriptable Obects) with a RectTransform Component in OnEnable
    public class AssignRectTransform : MonoBehaviour
    {
        //!+Variable
        [SerializeField] RectTransform rectTransform;
        //!-Variable
        //!+Variable Reference
        [SerializeField] RectTransformReference rectTransformReference;
        //!-Variable Reference
        private void OnEnable()
        {
            // The slot keeps whatever RectTransform is set in the inspector, even one on another
            // object.
            rectTransformReference.Set(rectTransform);
            // Destroying itself means a later disable and enable will not fill the slot again.
            Destroy(this);
        }
    }
}
