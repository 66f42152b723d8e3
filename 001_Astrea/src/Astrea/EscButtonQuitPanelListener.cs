/*
 * Escape press clicks the configured button, running all of its onClick listeners.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class EscButtonQuitPanelListener : MonoBehaviour
    {
        [SerializeField] private Button pauseMenuButton;
        
        public virtual void OnEscapePress()
        {
            pauseMenuButton.onClick.Invoke();
        }
    }
}
