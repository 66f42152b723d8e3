using UnityEngine;

namespace GalreNia.Variables
{
    //Used to fill the TransformReferences (Scriptable Obects) with a Transform Component in OnEnable
    public class AssignTransform : MonoBehaviour
    {
        //!+Variable Reference
        public TransformReference transformReference;
        //!-Variable Reference
        private void OnEnable()
        {
            // Always registers this object's own Transform; the helper then destroys itself so it
            // runs only once.
            transformReference.value = transform;
            Destroy(this);
        }
    }
}
