/*
 * Asset slot for one Canvas that can be set directly, copied from another reference or cleared,
 * and read through Value.
 */
using UnityEngine;

namespace GalreNia.Variables
{
     [CreateAssetMenu(menuName = "Variables References/Canvas Reference")]
    public class CanvasReference : ScriptableObject
    {
        #region Variable
      /// <summary>
      /// NonSerialized, so the Canvas is never written into the asset and lives only in memory
      /// between Set and Clear.
      /// </summary>
      [System.NonSerialized]
        Canvas value;

        public Canvas Value { get => value; }
        #endregion
         public void Set(Canvas v)
        {
            value = v;
        }
        public void Set(CanvasReference v)
        {
            value = v.value;
        }
        public void Clear(){
            value=null;
        }
        
    }
}
