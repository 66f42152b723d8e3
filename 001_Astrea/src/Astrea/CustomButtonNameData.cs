/*
 * Base hook for custom name lookups; returns an empty string unless a subclass overrides
 * GetLocalizedName.
 */
using UnityEngine;

namespace Astrea
{
    public class CustomButtonNameData : ScriptableObject
    {
        #region Interface
        public virtual string GetLocalizedName(string id)
        {
            return "";
        }
        #endregion
    }
}
