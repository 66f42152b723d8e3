/*
 * Lists custom event setups in a dropdown and, when one is picked, sets it on the map as a debug
 * event, saves and loads the battle scene. Option text is the asset name with its suffix removed,
 * and that same text is used to find the setup again.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Astrea
{
    public class EventsPanelDebug : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private TMP_Dropdown eventsDropdown;

        [Header("Assets")]
        [SerializeField] private CustomEventSetupsList customEventSetupsList;
        [SerializeField] private SaveSystem saveSystem;
        [SerializeField] private MapHandler mapHandler;

        private void Start()
        {
            List<TMP_Dropdown.OptionData> dropdownOptions = new List<TMP_Dropdown.OptionData>();

            // Index 0 is a placeholder header; EventDropdownValueChanged ignores it.
            dropdownOptions.Add(new TMP_Dropdown.OptionData("Events"));

            for (int i = 0; i < customEventSetupsList.CustomEventSetups.Count; i++)
            {
                if (!customEventSetupsList.CustomEventSetups[i].MuteForDebug)
                {
                    // The longer suffix is removed first: "CaveButtonCustomEventSetup" becomes
                    // "Cave", whereas removing "CustomEventSetup" first would leave "CaveButton".
                    TMP_Dropdown.OptionData optionData = new TMP_Dropdown.OptionData(customEventSetupsList.CustomEventSetups[i].name.Replace("ButtonCustomEventSetup", "").Replace("CustomEventSetup", ""));
                    dropdownOptions.Add(optionData);
                }
            }

            eventsDropdown.AddOptions(dropdownOptions);
        }

        public void EventDropdownValueChanged(int value)
        {
            if (value == 0) return;
            string eventName = eventsDropdown.options[value].text;
            // The lookup takes the stripped name, so it must match the stripping done in Start.
            mapHandler.SetEventDebug(customEventSetupsList.GetCustomEventSetupsUsingOnlyEventNameDebug(eventName));
            saveSystem.SaveOnBattle(true);
            TransitionCanvas.Instance.FadeTransitionLoadSceneAsync(GameScenesUtils.BATTLE_SCENE);
        }
    }
}
