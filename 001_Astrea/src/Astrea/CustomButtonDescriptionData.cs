/*
 * Base hook for custom description lookups; returns an empty string unless a subclass overrides
 * GetLocalizedDescription.
 */
using UnityEngine;

namespace Astrea
{
    public class CustomButtonDescriptionData : ScriptableObject
    {
        #region Interface
        public virtual string GetLocalizedDescription(string id)
        {
            return "";
        }
        #endregion
    }
}
