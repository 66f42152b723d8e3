/*
 * Base for canvases with an options panel. The options button activates the panel and fades it in.
 * Subclasses can override the button and escape handlers.
 */
using AG.Client.Runtime;
using UnityEngine;

namespace Astrea
{
    public class UIBaseCanvas : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] protected GameObject optionsPanel;
        [SerializeField] protected FadeCanvasGroup fadeCanvasGroup;

        protected void Update()
        {
        }

        public virtual void OnOptionsButtonPressed()
        {
            ToggleOptionsPanel(true);
        }

        /// <summary>
        /// On false the panel object is deactivated immediately while its fade-out is started.
        /// </summary>
        protected void ToggleOptionsPanel(bool toggle)
        {
            optionsPanel.SetActive(toggle);
            fadeCanvasGroup.Fade(toggle);
        }

        public virtual void OnEscapePressListener()
        {
        }
    }
}
