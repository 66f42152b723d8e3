/*
 * Builds a debug list of playable FMOD events. Start loads six named banks, gathers every event
 * path from them, sorts the paths and creates one labelled button per path that plays that event
 * once. A separate button handler stops all sound effects, music and ambience.
 */
using System.Collections.Generic;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class SFXMixingDebug : MonoBehaviour
    {
        [SerializeField] private GameObject playSFXButtonPrefab;

        [SerializeField] private Transform buttonsHolder;

        /// <summary>
        /// PopulateEventPaths fills this list and does not remove paths that appear in more than
        /// one bank.
        /// </summary>
        private List<string> eventPaths = new List<string>();

        void Start()
        {
            PopulateEventPaths("SFX");
            PopulateEventPaths("UI");
            PopulateEventPaths("Music");
            PopulateEventPaths("Amb");
            PopulateEventPaths("Cutscenes");
            PopulateEventPaths("Master");

            eventPaths.Sort();

            for (int i = 0; i < eventPaths.Count; i++)
            {
                GameObject instance = Instantiate(playSFXButtonPrefab, buttonsHolder);
                Button button = instance.GetComponent<Button>();
                // Copying the path into a local gives each listener its own value; a lambda that
                // captured i would read the loop counter after the loop ends.
                string eventPath = eventPaths[i];
                button.onClick.AddListener(() => { RuntimeManager.PlayOneShot(eventPath); });
                button.GetComponentInChildren<TMPro.TextMeshProUGUI>().SetText(eventPath);
            }
        }

        private void PopulateEventPaths(string bankName)
        {
            // Each bank is loaded by file name and then looked up by its Studio path, e.g. "SFX"
            // becomes "SFX.bank" and then "bank:/SFX".
            RuntimeManager.LoadBank(bankName + ".bank");
            RuntimeManager.StudioSystem.getBank("bank:/" + bankName, out Bank bank);
            bank.getEventList(out EventDescription[] eventDescriptions);

            foreach (var description in eventDescriptions)
            {
                description.getPath(out string path);
                eventPaths.Add(path);
            }
        }

        public void StopAllSFXButtonPressed()
        {
            ReferenceSingleton<SFXHandler>.Instance.StopAllSFX();
            BackgroundMusic.instance.StopAllBGMAndAmbience();
        }
    }
}
