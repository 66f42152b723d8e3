/*
 * Abstract base for upper HUD shadows. It holds the shared fade group and requires handlers for
 * toggling the map and for going to the map.
 */
using UnityEngine;


namespace Astrea
{
    public abstract class ShadowUpper : MonoBehaviour
    {
        #region Serialized Fields

        [SerializeField] protected FadeCanvasGroup fadeCanvasGroup = default;

        #endregion Serialized Fields

        #region Methods

        public abstract void OnToggleMap(bool value);
        public abstract void OnGoToMap();

        #endregion Methods
    }
}
