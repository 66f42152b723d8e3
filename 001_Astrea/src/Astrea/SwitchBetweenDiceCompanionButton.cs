using GalreNia.Events;
using TMPro;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Toggles the sentinel cards between their dice and their sentinel. The label names the view
    /// a press switches to, so it reads "show sentinel" while the dice are shown.
    /// </summary>
    public class SwitchBetweenDiceCompanionButton : MonoBehaviour
    {
        [Header("Localization")]
        [SerializeField] private string showDiceID = "ShowDice";
        [SerializeField] private string showCompanionID = "ShowSentinel";

        [Header("Components")]
        [SerializeField] private TextMeshProUGUI labelText;

        [Header("Events")]
        [SerializeField] private VoidEvent OnSwitchBetweenDiceCompanion;

        private bool showingCompanion;

        public bool ShowingCompanion => showingCompanion;
        public string ShowDiceID => showDiceID;
        public string ShowCompanionID => showCompanionID;

        public void PressButton()
        {
            showingCompanion = !showingCompanion;
            UpdateLabel();
            OnSwitchBetweenDiceCompanion.Raise();
        }

        public void SetToShowDice()
        {
            showingCompanion = false;
            UpdateLabel();
        }

        public void SetToShowSentinel()
        {
            showingCompanion = true;
            UpdateLabel();
        }

        private void UpdateLabel()
        {
            labelText.SetText(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(showingCompanion ? showDiceID : showCompanionID));
        }
    }
}
