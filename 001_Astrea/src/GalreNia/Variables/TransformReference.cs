/*
 * Asset slot for one Transform. Set takes either a component or another reference, whose current
 * value is copied once; AssignTransform writes the field directly.
 */
using UnityEngine;

namespace GalreNia.Variables
{
     [CreateAssetMenu(menuName = "Variables References/Transform Reference")]
    public class TransformReference : ScriptableObject
    {
        public void Set(Transform v)
        {
            value = v;
        }
        public void Set(TransformReference v)
        {
            value = v.value;
        }
        public void Clear(){
            value=null;
        }
        public Transform value;
    }
}
