/*
 * Hides its own GameObject when the dialogue input canvas should close.
 */
using UnityEngine;

namespace Astrea
{
    public class DialogueInputCanvas : MonoBehaviour
    {
        public void OnHideDialogueInputCanvas()
        {
            gameObject.SetActive(false);
        }
    }
}
