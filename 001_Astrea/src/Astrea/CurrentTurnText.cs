/*
 * Shows the turn counter label set to turn 1, and hides it when the game moves to the reward,
 * end-of-battle or map state. If the request to show it comes before localization is loaded, a
 * flag remembers it, and the request is replayed when the table loads.
 */
using TMPro;
using UnityEngine;


namespace Astrea
{
    public class CurrentTurnText : MonoBehaviour
    {
        #region Serialized Fields

        [SerializeField] private TextMeshProUGUI currentTurnText = default;

        #endregion Serialized Fields

        #region Fields

        /// <summary>
        /// Set when a request to show the label came too early. Cleared once the text is actually
        /// shown, so a later table load does not show the label again.
        /// </summary>
        private bool enableTurnTextAfterLocalizationTableLoaded = default;

        #endregion Fields

        #region Methods

        public void OnEnableTurnCounterText()
        {
            if (ReferenceSingleton<LocalizationManager>.Instance.LocalizationTableLoaded)
            {
                gameObject.SetActive(true);

                // Always formats the string with 1; no code in this class writes a later turn
                // number.
                string turnCount = string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("TurnCounter"), 1);
                currentTurnText.SetText(turnCount);

                enableTurnTextAfterLocalizationTableLoaded = false;
            }
            else
            {
                enableTurnTextAfterLocalizationTableLoaded = true;
            }
        }

        public void OnLocalizedTableLoaded()
        {
            if (enableTurnTextAfterLocalizationTableLoaded)
            {
                OnEnableTurnCounterText();
            }
        }

        public void OnStartPlayerRewardState()
        {
            gameObject.SetActive(false);
        }

        public void OnStartEndOfBattleState()
        {
            gameObject.SetActive(false);
        }

        public void OnStartMapState()
        {
            gameObject.SetActive(false);
        }

        public void OnDisableTurnCounterText()
        {
            gameObject.SetActive(false);
        }

        public void OnLanguageChanged()
        {
            // This event is only used while testing, so that TMP_Text wont go away with the current language.
            if (ReferenceSingleton<AssetsReference>.Instance.GameController.IsReleaseBuildWithDebug)
            {
                OnEnableTurnCounterText();
            }
        }

        #endregion Methods
    }
}
