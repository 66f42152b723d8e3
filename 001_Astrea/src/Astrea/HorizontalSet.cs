/*
 * Base for one row of the choose-sets panel: a toggle that marks the row as chosen, plus a list of
 * zoomable items that can be inspected with a gamepad. Populate stores the row's index and ids.
 * OnValueChangedToggle reports a check through OnSelectSetEvent, and the inspection fields track
 * which item and line the gamepad is on.
 */
using System.Collections.Generic;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public abstract class HorizontalSet<T0, T1> : MonoBehaviour, IHorizontalSet<T0>
    {
        [Header("Configs")]
        [SerializeField] protected Toggle toggle;

        [Header("Events")]
        [SerializeField] protected IntEvent OnSelectSetEvent;

        public List<T1> ZoomableInstances => zoomableInstances; 
        protected List<T1> zoomableInstances = new List<T1>();

        protected string publishedId;
        protected string setId;
        protected int indexHorizontalSet;
        protected int currentZoomableInstanceIndex;
        protected ZoomableInstance currentZoomableInstance;
        /// <summary>
        /// The line within this row that ChooseSetsPanel adds to its scroll position; it is reset
        /// to 0 by Populate, ResetLineIndex and DisableInspection.
        /// </summary>
        protected int currentZoomableInstanceLineIndex;
        protected bool isInspecting = false;

        public abstract bool UpdateInspection();
        protected InputManager inputManager => ReferenceSingleton<InputManager>.Instance;
        
        public virtual void Populate(List<T0> itemList, int indexHorizontalSet, string publishedId, string setId, bool isSelected = false)
        {
            currentZoomableInstanceLineIndex = 0;
            this.indexHorizontalSet = indexHorizontalSet;
            this.publishedId = publishedId;
            this.setId = setId;
            toggle.SetIsOnWithoutNotify(isSelected);

        }

        public int GetCurrentZoomableInstanceLineIndex()
        {
            return currentZoomableInstanceLineIndex;
        }

        public void ResetLineIndex()
        {
            currentZoomableInstanceLineIndex = 0;
        }

        /// <summary>
        /// Counts one scroll line per item unless a subclass overrides it.
        /// </summary>
        public virtual int GeVerticalCount()
        {
            return zoomableInstances.Count;
        }

        public bool IsInspecting()
        {
            return isInspecting;
        }

        public void MouseOverCurrentZoomable()
        {
            if (currentZoomableInstance)
            {
                currentZoomableInstance.OnMouseOver();
            }
        }

        protected abstract void InitializeInspect();

        /// <summary>
        /// Leaves inspection: unhovers and clears the current item and resets its line. With a
        /// gamepad, it then hovers the row's toggle again.
        /// </summary>
        public void DisableInspection()
        {
            if (currentZoomableInstance)
            {
                currentZoomableInstance.OnMouseExit();
            }
            currentZoomableInstanceLineIndex = 0;
            currentZoomableInstance = null;
            isInspecting = false;

            if (!inputManager.IsJoystickBeingUsed)
                return;

            OnToggleMouseOver();
        }

        public string GetPublishedId()
        {
            return publishedId;
        }

        public string GetSetId()
        {
            return setId;
        }

        public void DisableToggle()
        {
            toggle.SetIsOnWithoutNotify(false);
        }
        
        /// <summary>
        /// Flips the toggle with notification, so its value-changed handlers run.
        /// </summary>
        public void Select()
        {
            toggle.isOn = !toggle.isOn;
        }

        public virtual void Inspect() 
        {
            if (!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                return;
            InitializeInspect();
        }

        public void OnToggleMouseOver()
        {
            toggle.GetComponent<ZoomableInstance>().OnMouseOver();
        }

        public void OnToggleMouseExit()
        {
            toggle.GetComponent<ZoomableInstance>().OnMouseExit();
        }

        /// <summary>
        /// Checking the toggle raises OnSelectSetEvent with this row's index. Unchecking is undone
        /// without notification, so a checked row loses its check only through DisableToggle.
        /// </summary>
        public void OnValueChangedToggle(bool value)
        {
            if (value)
            {
                OnSelectSetEvent.Raise(indexHorizontalSet);
            }
            else
            {
                toggle.SetIsOnWithoutNotify(true);
            }
        }

        public abstract void Store();
    }
}
