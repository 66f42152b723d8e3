/*
 * Escape press calls the referenced pause menu button's OnClick directly.
 */
using UnityEngine;

namespace Astrea
{
    public class EscButtonResumeListener : MonoBehaviour
    {
        [SerializeField] private PauseMenuButton pauseMenuButton;
        
        public virtual void OnEscapePress()
        {
            pauseMenuButton.OnClick();
        }
    }
}
