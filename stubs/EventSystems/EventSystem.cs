// Stand-in for UnityEngine.EventSystems.EventSystem and BaseInputModule: keeps the current selection; no input is read.
namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }
        public BaseInputModule currentInputModule { get; set; }

        protected override void OnEnable()
        {
            base.OnEnable();
            current = this;
        }

        protected override void OnDisable()
        {
            if (current == this) current = null;
            base.OnDisable();
        }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        // Nothing is drawn, so no raycaster hits anything.
        public void RaycastAll(PointerEventData eventData, System.Collections.Generic.List<RaycastResult> raycastResults) => raycastResults.Clear();
    }

    public abstract class BaseInputModule : UIBehaviour
    {
    }
}
