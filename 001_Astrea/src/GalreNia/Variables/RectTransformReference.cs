/*
 * Asset slot for one RectTransform. Set takes either a component or another reference, whose
 * current value is copied once; Clear empties it.
 */
using UnityEngine;

namespace GalreNia.Variables
{
     [CreateAssetMenu(menuName = "Variables References/RectTransform Reference")]
    public class RectTransformReference : ScriptableObject
    {
        public void Set(RectTransform v)
        {
            value = v;
        }
        public void Set(RectTransformReference v)
        {
            value = v.value;
        }
        public void Clear(){
            value=null;
        }
        public RectTransform value;
    }
}
