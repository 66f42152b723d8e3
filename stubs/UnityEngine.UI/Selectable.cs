// Stand-in for UnityEngine.UI.Selectable and Navigation: interactable state, navigation settings and selection through the EventSystem.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        public Mode mode { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public Navigation navigation { get => m_Navigation; set => m_Navigation = value; }

        /// <summary>
        /// Unity also gives false under a CanvasGroup that blocks interaction; here only
        /// interactable counts.
        /// </summary>
        public virtual bool IsInteractable() => m_Interactable;

        public virtual void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }
}
