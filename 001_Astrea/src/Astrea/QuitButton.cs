/*
 * Exposes the quit button's label and Button component to other code, and calls Application.Quit
 * when pressed. Unity ignores Application.Quit in the editor.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// Class for reference the quit button.
    /// </summary>
    public class QuitButton : MonoBehaviour
    {
        #region Inspector fields
        [Header("Components")]
        [SerializeField] private TextMeshProUGUI label;
        [SerializeField] private Button quitButtonComponent;
        #endregion

        #region Properties
        public TextMeshProUGUI Label => label;
        public Button QuitButtonComponent => quitButtonComponent;
        #endregion

        #region Events
        public void OnQuitButtonPressed()
        {
            Application.Quit();
        }
        #endregion
    }
}
