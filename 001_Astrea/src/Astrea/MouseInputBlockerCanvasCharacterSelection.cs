/*
 * Shows or hides a GameObject that blocks mouse input over the character selection canvas. It
 * starts hidden, two event handlers toggle it, and IsActive reports its state.
 */
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Class for blocking the mouse input blocker of the character selection canvas.
    /// </summary>
    public class MouseInputBlockerCanvasCharacterSelection : MonoBehaviour
    {
        #region Inspector fields

        [Header("Components")]
        [SerializeField] private GameObject mouseInputBlockerGameObject;
        #endregion

        #region Methods
        #region LifeCycle
        private void Start()
        {
            mouseInputBlockerGameObject.SetActive(false);
        }
        
        public bool IsActive()
        {
            // activeSelf is the object's own flag. It stays true even when a parent is inactive.
            return mouseInputBlockerGameObject.activeSelf;
        }
        #endregion

        #region Events
        public void OnDisableMouseInputBlockerCanvasCharacterSelection()
        {
            mouseInputBlockerGameObject.SetActive(false);
        }

        public void OnEnableMouseInputBlockerCanvasCharacterSelection()
        {
            mouseInputBlockerGameObject.SetActive(true);
        }
        #endregion
        #endregion
    }
}
