/*
 * Drives one row of a mod list UI. Populate records a mod's folder path and its project and
 * Workshop flags, works out its Id, and switches on only the controls that fit that case, building
 * listZoomableInstances in display order as it goes. The Hide and Show methods later remove or
 * restore the toggle and the update or publish entry, both in the scene and in that list, using
 * the flags Populate stored. Each Click method raises a StringEvent carrying the stored folder
 * path and leaves the work to whoever listens. Awake must run before Populate, because Populate
 * clears the list that Awake creates.
 */
using System.Collections.Generic;
using System.IO;

using GalreNia;
using GalreNia.Events;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class ModContent : MonoBehaviour
    {
        [Header("Configs")]
        [SerializeField] TextMeshProUGUI tmpTitle;
        [SerializeField] GameObject publishButtonObject;
        [SerializeField] GameObject updateButtonObject;
        [SerializeField] GameObject openFolderButtonObject;
        [SerializeField] GameObject toggleOnOffContent;
        [SerializeField] Toggle toggleOnOff;

        [Header("Events")]
        [SerializeField] StringEvent OnPublishModEvent;
        [SerializeField] StringEvent OnUpdateModEvent;
        [SerializeField] StringEvent OnEnableDisableModEvent;
        [SerializeField] StringEvent OnOpenModFolderEvent;
        private string modFolderPath;

        /// <summary>
        /// Controls currently offered for zooming, in display order: the toggle first, then the
        /// open-folder button, then update or publish when present. GetListZoomableInstances
        /// returns this same list object, so callers see later Hide and Show changes.
        /// </summary>
        List<ZoomableInstance> listZoomableInstances;
        private bool isModProject;
        private bool existsOnSteamWorkshop;
        /// <summary>
        /// Holds the folder name for mod projects and the publishedId argument otherwise; see
        /// Populate.
        /// </summary>
        private string id;

        public string ModFolderPath { get => modFolderPath;}
        public bool IsModProject { get => isModProject;}
        public bool ExistsOnSteamWorkshop { get => existsOnSteamWorkshop;}
        public string Id { get => id; }

        private void Awake()
        {
            listZoomableInstances = new List<ZoomableInstance>();
        }

        public void Populate(string modFolderPath, string title, bool isModProject, bool existsOnSteamWorkshop, bool isModLoader = false, string publishedId = "0")
        {
            this.isModProject = isModProject;
            this.existsOnSteamWorkshop = existsOnSteamWorkshop;
            listZoomableInstances.Clear();
            this.modFolderPath = modFolderPath;
            // The title is blanked now and set one frame later through the shared CoroutineHandler
            // singleton.
            tmpTitle.text = "";
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () => 
            {
                this.tmpTitle.text = title;
            });

            // Every control starts hidden, and the branches below switch on only what fits this
            // mod, so a row populated again keeps nothing from its previous call.
            DisableAllButons();
            
            // Cases: a project on the Workshop with Steam running gets toggle, folder and update.
            // A project on the Workshop without Steam gets toggle and folder. A project not on the
            // Workshop gets toggle and folder, plus publish when Steam is running. A non-project
            // gets toggle and folder.
            if (isModProject)
            {
                // The Id is the last path segment, so a folder path ending in MyMod gives the Id
                // MyMod.
                id = Path.GetFileName(modFolderPath);

                if (existsOnSteamWorkshop)
                {
                    if(SteamManager.Initialized)
                    {
                        toggleOnOffContent.SetActive(true);
                        updateButtonObject.SetActive(true);

                        listZoomableInstances.Add(toggleOnOff.GetComponent<ZoomableInstance>());
                        listZoomableInstances.Add(openFolderButtonObject.GetComponent<ZoomableInstance>());
                        listZoomableInstances.Add(updateButtonObject.GetComponent<ZoomableInstance>());
                    }
                    else 
                    {
                        toggleOnOffContent.SetActive(true);
                        listZoomableInstances.Add(toggleOnOff.GetComponent<ZoomableInstance>());
                        listZoomableInstances.Add(openFolderButtonObject.GetComponent<ZoomableInstance>());
                    }
                }
                else
                {
                    toggleOnOffContent.SetActive(true);

                    listZoomableInstances.Add(toggleOnOff.GetComponent<ZoomableInstance>());
                    listZoomableInstances.Add(openFolderButtonObject.GetComponent<ZoomableInstance>());

                    if (SteamManager.Initialized)
                    {
                        publishButtonObject.SetActive(true);
                        listZoomableInstances.Add(publishButtonObject.GetComponent<ZoomableInstance>());
                    }
                }
            }
            else 
            {
                // Non-project mods take their Id from the caller, which is "0" when none is given.
                id = publishedId;

                toggleOnOffContent.SetActive(true);
                listZoomableInstances.Add(toggleOnOff.GetComponent<ZoomableInstance>());
                listZoomableInstances.Add(openFolderButtonObject.GetComponent<ZoomableInstance>());
            }

            // SetIsOnWithoutNotify shows the mod as enabled without firing the toggle's
            // value-changed listeners.
            SetToggleOnOff(true);
            // The open-folder button is shown in every case, after DisableAllButons hid it above.
            openFolderButtonObject.SetActive(true);
        }

        /// <summary>
        /// Removes the toggle, update and publish controls from view and from the zoom list, each
        /// only if it is currently listed, so a repeated call changes nothing more; the open-folder
        /// button stays.
        /// </summary>
        public void HideToggleAndPublishAndUpdateOptions() 
        {
            ZoomableInstance toggleOnOffZoomableInstance = toggleOnOff.GetComponent<ZoomableInstance>();
            if (listZoomableInstances.Contains(toggleOnOffZoomableInstance))
            {
                toggleOnOffContent.SetActive(false);
                listZoomableInstances.Remove(toggleOnOffZoomableInstance);
            }

            
            ZoomableInstance updateZoomableInstance = updateButtonObject.GetComponent<ZoomableInstance>();
            if (listZoomableInstances.Contains(updateZoomableInstance))
            {
                updateButtonObject.SetActive(false);
                listZoomableInstances.Remove(updateZoomableInstance);
            }
            
            ZoomableInstance publishZoomableInstance = publishButtonObject.GetComponent<ZoomableInstance>();
            if (listZoomableInstances.Contains(publishZoomableInstance))
            {
                publishButtonObject.SetActive(false);
                listZoomableInstances.Remove(publishZoomableInstance);
            }
        }

        /// <summary>
        /// Restores what Hide removed, guided by the flags Populate stored. The toggle goes back in
        /// at index 0 to regain its first place. Workshop projects get update back and other
        /// projects get publish back, and neither check looks at Steam. A non-project gets only the
        /// toggle back.
        /// </summary>
        public void ShowToggleAndPublishAndUpdateOptions()
        {
            ZoomableInstance toggleOnOffZoomableInstance = toggleOnOff.GetComponent<ZoomableInstance>();
            if (!listZoomableInstances.Contains(toggleOnOffZoomableInstance))
            {
                toggleOnOffContent.SetActive(true);
                listZoomableInstances.Insert(0, toggleOnOffZoomableInstance);
            }
            
            if (isModProject)
            {
                if (existsOnSteamWorkshop)
                {
                    ZoomableInstance updateZoomableInstance = updateButtonObject.GetComponent<ZoomableInstance>();
                    if (!listZoomableInstances.Contains(updateZoomableInstance))
                    {
                        updateButtonObject.SetActive(true);
                        listZoomableInstances.Add(updateZoomableInstance);
                    }
                }
                else
                {
                    ZoomableInstance publishZoomableInstance = publishButtonObject.GetComponent<ZoomableInstance>();
                    if (!listZoomableInstances.Contains(publishZoomableInstance))
                    {
                        publishButtonObject.SetActive(true);
                        listZoomableInstances.Add(publishZoomableInstance);
                    }
                }
            }
        }

        public void DisableAllButons() 
        {
            toggleOnOffContent.SetActive(false);
            updateButtonObject.SetActive(false);
            publishButtonObject.SetActive(false);
            openFolderButtonObject.SetActive(false);
        }

        public List<ZoomableInstance> GetListZoomableInstances()
        {
            return listZoomableInstances;
        }

        public void SetToggleOnOff(bool value)
        {
            toggleOnOff.SetIsOnWithoutNotify(value);
        }


        #region Metodos Públicos
        /// <summary>
        /// Each Click method only raises its event with modFolderPath as the payload; the actual
        /// enabling, publishing, updating or folder opening is left to the event's listeners.
        /// </summary>
        public void ClickToggleMod()
        {
            OnEnableDisableModEvent.Raise(modFolderPath);
        }
        public void ClickPublishModButton()
        {
            OnPublishModEvent.Raise(modFolderPath);
        }

        public void ClickUpdateModButton()
        {
            OnUpdateModEvent.Raise(modFolderPath);
        }

        public void ClickOpenModFolderButton()
        {
            OnOpenModFolderEvent.Raise(modFolderPath);
        }
        #endregion
    }
}
