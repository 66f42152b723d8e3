/*
 * Toggles the label, icon, hover description and shuffle button of the control that swaps between
 * new-sentinel and upgrade views. Its flag is read by SentinelShopPanel through
 * ShowingSentinelUpgrade.
 */
using GalreNia.TunerLibrary;
using GalreNia.Variables;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class SwitchBetweenSentinelUpgradeAndNewSentinelButton : MonoBehaviour
    {
        [Header("New Sentinel")]
        [SerializeField]
        private Sprite newSentinelIcon;

        [SerializeField]
        private string newSentinelID;

        [SerializeField]
        private ButtonDescriptionData newSentinelButtonDescriptionData;

        [Header("Sentinel Upgrade")]
        [SerializeField]
        private Sprite sentinelUpgradeIcon;

        [SerializeField]
        private string sentinelUpgradeID;

        [SerializeField]
        private ButtonDescriptionData sentinelUpgradeButtonDescriptionData;

        [Header("Components")]
        [SerializeField]
        private TextMeshProUGUI buttonText;

        [SerializeField]
        private Image buttonIconImage;
        
        [SerializeField]
        private MouseOverButtons mouseOverButtons;

        [SerializeField]
        private GameObject shuffleSentinelButton;
        
        /// <summary>
        /// Starts false, and Start sets it to true through the first call below.
        /// </summary>
        [ShowNonSerializedField]
        private bool showingSentinelUpgrade;

        #region Getters
        
        public bool ShowingSentinelUpgrade => showingSentinelUpgrade;

        #endregion Getters

        #region UnityMethods

        private void Start()
        {
            // With the flag false, this first call shows the upgrade label and icon, keeps shuffle
            // visible and sets the flag to true.
            SwitchBetweenDiceCompanionButtonPressed(true);
        }

        #endregion UnityMethods

        public void SwitchBetweenDiceCompanionButtonPressed(bool initialize)
        {
            // Label, icon and description are taken from the set the flag is not currently on, and
            // the flag is flipped last.
            var id = showingSentinelUpgrade ? newSentinelID : sentinelUpgradeID;
            buttonText.SetText(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id));
            buttonIconImage.sprite = showingSentinelUpgrade ? newSentinelIcon : sentinelUpgradeIcon;
            // Rebuilds the layout right away so the button fits the new text without waiting for
            // the next layout pass.
            LayoutRebuilder.ForceRebuildLayoutImmediate(buttonText.rectTransform);
            
            mouseOverButtons.SetButtonDescriptionData(showingSentinelUpgrade ? newSentinelButtonDescriptionData : sentinelUpgradeButtonDescriptionData);

            // Outside initialization the hover is exited and re-entered, so an open description
            // shows the new data at once.
            if (!initialize)
            {
                mouseOverButtons.OnMouseExit();
                mouseOverButtons.OnMouseOver();
            }

            // Shuffle is visible only while the flag is false before the flip.
            shuffleSentinelButton.gameObject.SetActive(!showingSentinelUpgrade);
            
            showingSentinelUpgrade = !showingSentinelUpgrade;
        }
    }
}
