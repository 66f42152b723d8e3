/*
 * Opens the inspector-set url with Application.OpenURL when a UI event calls OpenUrlButtonPressed.
 */
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Class for opening a URL.
    /// </summary>
    public class OpenUrl : MonoBehaviour
    {
        #region Inspector fields
        [SerializeField] private string url;
        #endregion

        #region Events
        public void OpenUrlButtonPressed()
        {
            Application.OpenURL(url);
        }
        #endregion
    }
}
