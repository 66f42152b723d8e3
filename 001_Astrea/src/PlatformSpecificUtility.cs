/*
 * Drives UI items without a pointer by replaying pointer-style behaviour on a chosen GameObject.
 * ChangeSelectedItem moves the highlight: it unhovers the previous object and hovers the new one.
 * Hovering either zooms a ZoomableInstance or fires EventTrigger enter/exit entries and the hover
 * effect of a child dropdown or toggle. ClickItem activates the object by trying a Button, then a
 * child dropdown, then a PointerClick trigger, and reports whether any of them handled it.
 */
using UnityEngine;
using TMPro;
using Astrea;
using GalreNia;
using NaughtyAttributes;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlatformSpecificUtility : MonoBehaviour
{
    [ShowNonSerializedField] protected GameObject currentSelectedObject;
    [ShowNonSerializedField] protected ZoomableInstance currentZoomableInstance;

    protected virtual void ChangeSelectedItem(GameObject obj)
    {
        UnHoverItem(currentSelectedObject);
        // Stored even when obj is null or inactive, so the next change calls UnHoverItem on it,
        // whose guard then does nothing.
        currentSelectedObject = obj;
        HoverItem(obj);
    }

    /// <summary>
    /// Returns true once one branch has handled the click, and inactive objects count only when
    /// clickEvenIfInactive is set. Order matters: an object with a Button never reaches the
    /// dropdown or trigger checks.
    /// </summary>
    protected virtual bool ClickItem(GameObject obj, bool clickEvenIfInactive = false)
    {
        if (obj == null || (!obj.activeInHierarchy && !clickEvenIfInactive)) return false;
        Button button = obj.GetComponent<Button>();
        if (button != null)
        {
            button.onClick.Invoke();
            return true;
        }
        
        TMP_Dropdown dropdown = obj.GetComponentInChildren<TMP_Dropdown>();
        if (dropdown != null && dropdown.interactable)
        {
            EventTrigger dropdownEventTrigger = dropdown.GetComponent<EventTrigger>();
            if (dropdownEventTrigger != null)
            {
                // All PointerClick entries fire here, unlike the final branch, which stops after
                // the first.
                foreach (EventTrigger.Entry entry in dropdownEventTrigger.triggers)
                {
                    if (entry.eventID == EventTriggerType.PointerClick)
                    {
                        entry.callback.Invoke(null);
                    }
                }
            }

            // Joystick control of the list is set up only if it is not already open, and this
            // branch returns true even when there is no EventTrigger.
            if (!dropdown.IsExpanded)
            {
                ReferenceSingleton<InputManager>.Instance.InitializeDropdownJoystickInput(dropdown);
            }

            return true;
        }
        EventTrigger eventTrigger = obj.GetComponent<EventTrigger>();
        if (eventTrigger != null)
        {
            foreach (EventTrigger.Entry entry in eventTrigger.triggers)
            {
                if (entry.eventID == EventTriggerType.PointerClick)
                {
                    entry.callback.Invoke(null);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// A ZoomableInstance gets its own hover call and skips the dropdown and toggle checks, and a
    /// dropdown found in the children takes precedence over a toggle.
    /// </summary>
    protected virtual void HoverItem(GameObject obj)
    {
        if (obj == null || !obj.activeInHierarchy) return;
        
        ZoomableInstance zoomableInstance = obj.GetComponent<ZoomableInstance>();
        if (zoomableInstance != null)
        {
            currentZoomableInstance = zoomableInstance;
            zoomableInstance.OnMouseOver();
            if (zoomableInstance is TitleMenuItem)
            {
                InvokeEventTriggers(obj, EventTriggerType.PointerEnter);
            }
        }
        else
        {
            InvokeEventTriggers(obj, EventTriggerType.PointerEnter);
            
            TMP_Dropdown dropdown = obj.GetComponentInChildren<TMP_Dropdown>();
            if (dropdown != null)
            {
                if (!dropdown.IsExpanded)
                {
                    dropdown.GetComponent<MouseOverButtons>().OnMouseOver();
                }
            }
            else
            {
                Toggle toggle = obj.GetComponentInChildren<Toggle>();
                if (toggle != null)
                {
                    toggle.GetComponent<MouseOverButtons>().OnMouseOver();
                }
            }
        }
    }

    /// <summary>
    /// Only the first entry of the given type is invoked, with null as its event data.
    /// </summary>
    private void InvokeEventTriggers(GameObject obj, EventTriggerType eventTriggerType)
    {
        EventTrigger eventTrigger = obj.GetComponent<EventTrigger>();
        if (eventTrigger != null)
        {
            foreach (EventTrigger.Entry entry in eventTrigger.triggers)
            {
                if (entry.eventID == eventTriggerType)
                {
                    entry.callback.Invoke(null);
                    break;
                }
            }
        }
    }

    protected virtual void UnHoverItem(GameObject obj)
    {
        if (obj == null || !obj.activeInHierarchy) return;
        
        // Clears the EventSystem's selected object whenever an active item is unhovered.
        EventSystem.current.SetSelectedGameObject(null);
        ZoomableInstance zoomableInstance = obj.GetComponent<ZoomableInstance>();
        if (zoomableInstance != null)
        {
            currentZoomableInstance = null;
            zoomableInstance.OnMouseExit();
            if (zoomableInstance is TitleMenuItem)
            {
                InvokeEventTriggers(obj, EventTriggerType.PointerExit);
            }
        }
        else
        {
            InvokeEventTriggers(obj, EventTriggerType.PointerExit);
            
            TMP_Dropdown dropdown = obj.GetComponentInChildren<TMP_Dropdown>();
            if (dropdown != null)
            {
                if (!dropdown.IsExpanded)
                {
                    dropdown.GetComponent<MouseOverButtons>().OnMouseExit();
                }
            }
            else
            {
                Toggle toggle = obj.GetComponentInChildren<Toggle>();
                if (toggle != null)
                {
                    toggle.GetComponent<MouseOverButtons>().OnMouseExit();
                }
            }
        }
    }
}
