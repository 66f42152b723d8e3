/*
 * On enable, stores its own GameObject in the referenced asset, then removes this component so
 * this runs once.
 */
using UnityEngine;

namespace GalreNia.Variables
{
    public class AssignGameObject : MonoBehaviour
    {
        //!+Variable Reference
        public GameObjectReference gameObjectReference;
        //!-Variable Reference
        private void OnEnable()
        {
            gameObjectReference.value = gameObject;
            Destroy(this);
        }
    }
}
