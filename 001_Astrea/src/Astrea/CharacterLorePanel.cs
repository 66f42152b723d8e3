/*
 * Fills the character lore panel from the run's current character. It sets the name and title, the
 * complexity stars, an XP gauge, the lore topic texts, the play button label, the character icon
 * and two difficulty panels. OnInitializeCharacterLorePanel is the entry point and reads the
 * current character on every call, so it must run after that character is set. After each group of
 * changes it forces an immediate layout rebuild of the affected panel, so sizes are correct in the
 * same frame. In demo builds it hides the XP gauge and moves and resizes the lore frames.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Astrea
{
    public class CharacterLorePanel : MonoBehaviour
    {
        /// <summary>
        /// Localization key for the play button prefix, resolved through Localize.
        /// </summary>
        private const string PLAY_WITH_ID = "PlayWith";

        //Components
        [Header("Player Data")]
        [SerializeField] private GameController gameController;

        [Header("Components")]
        [SerializeField] private CharacterIconPanel characterIconPanel;
        [SerializeField] private RectTransform nameAndTitlePanel;
        [SerializeField] private TextMeshProUGUI nameText;
        [SerializeField] private TextMeshProUGUI titleText;
        [SerializeField] private RectTransform complexityPanel;
        [SerializeField] private Image[] complexityStars;
        /// <summary>
        /// Alpha given to stars above the character's complexity; lit stars use an alpha of 1.
        /// </summary>
        [SerializeField] private float complexityDisabledStarsAlpha;
        [SerializeField] private CharacterXPGaugePanel characterXPGaugePanel;
        /// <summary>
        /// Width applied to levelAndLoreFrame only in demo builds.
        /// </summary>
        [SerializeField] private float levelAndLoreFrameXSizeDelta = 550;
        [SerializeField] private RectTransform levelAndLoreFrame;
        /// <summary>
        /// Anchored X position of the lore panel, used only in demo builds.
        /// </summary>
        [SerializeField] private float loreTopicsAndDescriptionPanelXPositionDemo = -203;
        [SerializeField] private RectTransform loreTopicsAndDescriptionPanel;
        [SerializeField] private TextMeshProUGUI professionText;
        [SerializeField] private TextMeshProUGUI astrariumText;
        [SerializeField] private TextMeshProUGUI planetText;
        [SerializeField] private TextMeshProUGUI descriptionText;
        [SerializeField] private DifficultyLevelPanel anomalyDifficultyLevelPanel;
        [SerializeField] private DifficultyLevelPanel astreaDifficultyLevelPanel;
        [SerializeField] private TextMeshProUGUI playButtonText;

        void Start()
        {
            // Rebuilds the complexity layout once at startup so it already has a correct size
            // before the first initialization.
            LayoutRebuilder.ForceRebuildLayoutImmediate(complexityPanel);
        }

        public void OnInitializeCharacterLorePanel()
        {
            Character currentCharacter = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter;

            nameText.text = currentCharacter.LocalizedCharacterName;
            titleText.text = currentCharacter.LocalizedTitle;
            LayoutRebuilder.ForceRebuildLayoutImmediate(nameAndTitlePanel);

            for (int i = 0; i < complexityStars.Length; i++)
            {
                // Star i is lit when i + 1 is at most the complexity; with complexity 3 and five
                // stars, indices 0 to 2 are lit and indices 3 and 4 are dimmed.
                complexityStars[i].SetAlpha(((i + 1) <= currentCharacter.Complexity) ? 1 : complexityDisabledStarsAlpha);
            }
            LayoutRebuilder.ForceRebuildLayoutImmediate(complexityPanel);

            bool isDemo = gameController.IsDemo;
            if (isDemo)
            {
                characterXPGaugePanel.gameObject.SetActive(false);
            }
            else
            {
                int level = currentCharacter.GetCharacterLevel();
                // Level 6 is treated as the top level: the gauge gets zeros for current and next
                // XP instead of querying the character for them.
                if (level == 6)
                {
                    characterXPGaugePanel.Initialize(level, 0, 0);
                }
                else
                {
                    characterXPGaugePanel.Initialize(level, currentCharacter.GetCharacterCurrentLevelXP(level), currentCharacter.GetCharacterNextLevelXP(level));
                }
            }

            professionText.SetText(currentCharacter.LocalizedProfession);
            astrariumText.SetText(currentCharacter.LocalizedAstrarium);
            planetText.SetText(currentCharacter.LocalizedCharacterPlanetName);
            descriptionText.SetText(currentCharacter.LocalizedLore);

            if (isDemo)
            {
                loreTopicsAndDescriptionPanel.SetAnchoredPositionX(loreTopicsAndDescriptionPanelXPositionDemo);
                levelAndLoreFrame.SetSizeDeltaX(levelAndLoreFrameXSizeDelta);
            }
            LayoutRebuilder.ForceRebuildLayoutImmediate(loreTopicsAndDescriptionPanel);

            // The label is the localized prefix, a space, then the character's name.
            playButtonText.SetText($"{Localize(PLAY_WITH_ID)} {currentCharacter.LocalizedCharacterName}");

            characterIconPanel.UpdateCharacterIcon(false, false);

            anomalyDifficultyLevelPanel.Initialize();
            astreaDifficultyLevelPanel.Initialize();
        }

        private string Localize(string id)
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id);
        }
    }
}
