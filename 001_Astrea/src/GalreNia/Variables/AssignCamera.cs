/*
 * On enable, writes its serialized Camera into a CameraReference asset, then destroys this
 * component so the write happens once.
 */
using UnityEngine;

namespace GalreNia.Variables
{
    public class AssignCamera : MonoBehaviour
    {
        //!+Variable Reference
        [SerializeField] CameraReference cameraReference;
        //!-Variable Reference
        //!+Variables
        [SerializeField] Camera cam;
        //!-Variables
        
        private void OnEnable()
        {
            cameraReference.value=cam;
            Destroy(this);
        }
    }
}
