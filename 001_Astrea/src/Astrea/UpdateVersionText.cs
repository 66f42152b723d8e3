/*
 * Shows the version string from a StringReference in a text field at Start. In release builds with
 * debug, the whole object is hidden instead and the text is left unset.
 */
using GalreNia.Variables;
using TMPro;
using UnityEngine;

namespace Astrea
{
    public class UpdateVersionText : MonoBehaviour
    {
        [Header("Components")] [SerializeField]
        private TextMeshProUGUI versionText;

        [SerializeField] private StringReference versionTextReference;

        [SerializeField] private GameController gameController;

        public void Start()
        {
            if (gameController.IsReleaseBuildWithDebug)
            {
                gameObject.SetActive(false);
                return;
            }

            versionText.SetText(versionTextReference.Value);
        }
    }
}
