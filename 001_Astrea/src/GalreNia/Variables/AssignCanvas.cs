using UnityEngine;

namespace GalreNia.Variables
{
    //Used to fill the CanvasReferences (Scriptable Objects) with a Canvas Component
    public class AssignCanvas : MonoBehaviour
    {
        //!+Variable Reference
        [SerializeField] CanvasReference canvasReference;
        //!-Variable Reference
        //!+Variables
        [SerializeField] Canvas canvas;
        //!-Variables
        
        private void OnEnable()
        {
            // Fills the slot when the object is enabled; readers that run before this see the
            // previous or empty value.
            canvasReference.Set(canvas);
            // Removing the component makes the assignment a one-time step per scene load.
            Destroy(this);
        }
    }
}
