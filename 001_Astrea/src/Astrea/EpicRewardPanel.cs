/*
 * Shows the epic reward panel when a corruption source is purged, and limits its companion and
 * omen choices by how many of each the player already has. OnCorruptionSourcePurged raises the
 * tutorial event, turns every button off, lets the companion and omen buttons through only when
 * they are under their caps, and then opens the panel and canvas. OnRewardOkButtonPressed turns
 * all three buttons back on and then applies the same caps again. OnEpicRewardButtonPressed hides
 * the panel and canvas.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class EpicRewardPanel : MonoBehaviour
    {
        [Header("Events")]
        [SerializeField] private GalreNia.Events.VoidEvent OnShowTutorialEpicReward;
        
        
        [Header("Companions")]
        [SerializeField] private int maxCompanions;
        [SerializeField] private CurrentCompanions currentCompanions;
        [SerializeField] private Button companionButton;
        
        [Header("Omens")]
        [SerializeField] private PlayerCurrentOmens playerCurrentOmens;
        [SerializeField] private int maxOmens;
        [SerializeField] private Button omenButton;
        
        [Header("Epic Dice")]
        [SerializeField] private Button epicDiceButton;

        [Header("Components")] 
        [SerializeField] private Canvas canvas;
        [SerializeField] private GameObject epicRewardPanel;
        [SerializeField] private SaveSystem saveSystem;

        /// <summary>
        /// A new array is built from the three serialized buttons on each read, in the order
        /// companion, omen, epic dice.
        /// </summary>
        private Button[] buttons => new Button[]{companionButton, omenButton, epicDiceButton };
        public void OnCorruptionSourcePurged()
        {
            OnShowTutorialEpicReward.Raise();

            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].interactable = false;
            }
            // With maxCompanions 3 and 3 active companions, 3 < 3 is false, so the button stays
            // off. The epic dice button has no check, so it stays off until
            // OnRewardOkButtonPressed.
            companionButton.interactable = currentCompanions.ActiveCompanions.Count < maxCompanions;
            omenButton.interactable = playerCurrentOmens.ActiveOmens.Count < maxOmens;
            epicRewardPanel.SetActive(true);
            canvas.enabled = true;
        }

        public void OnRewardOkButtonPressed()
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                buttons[i].interactable = true;
            }
            companionButton.interactable = currentCompanions.ActiveCompanions.Count < maxCompanions;
            omenButton.interactable = playerCurrentOmens.ActiveOmens.Count < maxOmens;
        }

        public void OnEpicRewardButtonPressed()
        {
            epicRewardPanel.SetActive(false);
            canvas.enabled = false;
        }
    }
}
