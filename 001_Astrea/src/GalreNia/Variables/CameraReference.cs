/*
 * Asset slot for one Camera that can be set directly, copied from another reference or cleared;
 * the public field can also be written directly, as AssignCamera does.
 */
using UnityEngine;

namespace GalreNia.Variables
{
     [CreateAssetMenu(menuName = "Variables References/Camera Reference")]
    public class CameraReference : ScriptableObject
    {
        public void Set(Camera v)
        {
            value = v;
        }
        /// <summary>
        /// Copies the other reference's current Camera once; later changes to that reference are
        /// not followed.
        /// </summary>
        public void Set(CameraReference v)
        {
            value = v.value;
        }
        public void Clear(){
            value=null;
        }
        public Camera value;
    }
}
