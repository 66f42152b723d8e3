/*
 * Fills the upper HUD block with the character's name and title, the run's two difficulty levels,
 * and up to four run modifier icons plus an overflow entry. Start waits one frame and then decides
 * which level panels are active. It sizes a vertical line to fit them, adds height for each
 * modifier entry shown, and hides the line when nothing is shown. Name and title are set only once
 * the localization table is available: either straight from Start, or later through the
 * loaded-table callback.
 */
using Astrea.RunModifiers;
using GalreNia;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace Astrea
{
    public class CharacterInfoPanel : MonoBehaviour
    {
        #region Serialized Fields

        [Header("Components")]
        [SerializeField] private TextMeshProUGUI characterNameText = default;
        [SerializeField] private TextMeshProUGUI characterTitleText = default;

        [Header("Anomaly Level")]
        [SerializeField] private DifficultyLevel anomalyLevel = default;
        [SerializeField] private GameObject anomalyLevelPanel = default;
        [SerializeField] private TextMeshProUGUI anomalyLevelText = default;
        [SerializeField] private Image anomalyLevelImage = default;

        [Header("Astrea Level")]
        [SerializeField] private DifficultyLevel astreaLevel = default;
        [SerializeField] private GameObject astreaLevelPanel = default;
        [SerializeField] private TextMeshProUGUI astreaLevelText = default;
        [SerializeField] private Image astreaLevelImage = default;

        [Header("Difficulty Level")]
        [SerializeField] private RectTransform difficultyLevelsLine = default;
        [SerializeField] private float oneDifficultyLevelSize = default;
        [SerializeField] private float twoDifficultyLevelSize = default;
        [SerializeField] private float difficultyLevelXPosition = -873.1f;
        [SerializeField] private RectTransform leftUpperHUDJoystickKeyboardGlyph = default;

        [Header("Modifiers")]
        [SerializeField] private List<ModifierLevelIconAndLevelPanelUpperHUD> modifierLevelIconAndLevelPanelUpperHUDList = default;
        [SerializeField] private MoreModifierLevelIconAndLevelPanelUpperHUD moreModifierLevelIconAndLevelPanelUpperHUD = default;

        #endregion Serialized Fields

        #region Fields

        /// <summary>
        /// Height added to the difficulty line for each modifier entry shown, and the overflow
        /// entry counts as one.
        /// </summary>
        private float LINE_SIZE_BY_MODIFIER = 40;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Runs as a coroutine, and the first yield puts off everything below by one frame.
        /// </summary>
        private IEnumerator Start()
        {
            yield return null;

            bool anomalyLevelActive = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevelActive;
            // The heart level panel shows only when the run has it enabled and the run modifiers
            // manager does not report the heart as active.
            bool astreasHeartLevelActive = !ReferenceSingleton<RunModifiersManager>.Instance.AstreasHeartActive && ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreasHeartEnabled;

            anomalyLevelPanel.SetActive(anomalyLevelActive);
            SetDifficultyLevelText(anomalyLevelText, anomalyLevelImage, anomalyLevel, ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevel);

            astreaLevelPanel.SetActive(astreasHeartLevelActive);
            SetDifficultyLevelText(astreaLevelText, astreaLevelImage, astreaLevel, ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreaLevel);

            // Sets the base line height from the level panels. EnableModifiers then reads this
            // height and adds to it, so this step has to run before that call.
            if (anomalyLevelActive && astreasHeartLevelActive)
            {
                difficultyLevelsLine.SetSizeDeltaY(twoDifficultyLevelSize);
            }
            else if (anomalyLevelActive || astreasHeartLevelActive)
            {
                difficultyLevelsLine.SetSizeDeltaY(oneDifficultyLevelSize);
            }
            else
            {
                difficultyLevelsLine.SetSizeDeltaY(0);
            }

            EnableModifiers();

            // If modifiers or heart levels are active, show run modifiers line
            if (ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.RunModifiersHandler.ActiveRunModifiers.Count > 0 || anomalyLevelActive || astreasHeartLevelActive)
            {
                difficultyLevelsLine.gameObject.SetActive(true);
            }
            else
            {
                difficultyLevelsLine.gameObject.SetActive(false);
            }

            // If modifiers or heart levels are active and player is using joystick, move difficultyLevelsLine to the correct position
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed && (ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.RunModifiersHandler.ActiveRunModifiers.Count > 0 || anomalyLevelActive || astreasHeartLevelActive))
            {
                leftUpperHUDJoystickKeyboardGlyph.SetAnchoredPositionX(difficultyLevelXPosition);
            }

            // If the table is not loaded yet, the name and title stay unset until
            // OnLocalizedTableLoaded is raised.
            if (ReferenceSingleton<LocalizationManager>.Instance.LocalizationTableLoaded)
            {
                OnLocalizedTableLoaded();
            }
        }


        /// <summary>
        /// Fills panel slots from the active modifier list and grows the line by the number of
        /// entries shown. For example, 3 modifiers fill slots 0 to 2 and add 120. With 7 modifiers,
        /// slots 0 to 3 are filled, the whole list goes to the overflow panel, and 5 × 40 = 200 is
        /// added.
        /// </summary>
        private void EnableModifiers()
        {
            List<RunModifier> activeRunModifiers = ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.RunModifiersHandler.ActiveRunModifiers;

            // Caps the count at four slots, so the serialized panel list needs at least four
            // entries when four or more modifiers are active.
            int length = activeRunModifiers.Count < 5 ? activeRunModifiers.Count : 4;

            // Enable first 4 modifiers
            for (int i = 0; i < length; i++)
            {
                modifierLevelIconAndLevelPanelUpperHUDList[i].Initialize(activeRunModifiers[i]);
            }

            // Run has 5 or more modifiers
            if (activeRunModifiers.Count >= 5)
            {
                moreModifierLevelIconAndLevelPanelUpperHUD.Initialize(activeRunModifiers);
                length++;
            }

            // Reads the current rect height, which already holds the level panel size set in
            // Start, and adds the modifier height to it.
            difficultyLevelsLine.SetSizeDeltaY(difficultyLevelsLine.rect.size.y + (length * LINE_SIZE_BY_MODIFIER));
        }

        /// <summary>
        /// The last index of the level data array is shown as a hidden level, with a question mark
        /// and the hidden sprite; every other value is shown as its number. For example, with 6
        /// entries, level 5 shows "?" and level 4 shows "4".
        /// </summary>
        private void SetDifficultyLevelText(TextMeshProUGUI difficultyLevelLevelText, Image difficultyLevelImage, DifficultyLevel difficultyLevel, int currentDifficultyLevel)
        {
            if (currentDifficultyLevel == difficultyLevel.DifficultyLevelDatas.Length - 1)
            {
                difficultyLevelLevelText.SetText("?");
                difficultyLevelImage.sprite = difficultyLevel.HiddenLevelSprite;
                return;
            }

            difficultyLevelLevelText.SetText(currentDifficultyLevel.ToString());
            difficultyLevelImage.sprite = difficultyLevel.NonHiddenLevelSprite;
        }


        public void OnLocalizedTableLoaded()
        {
            Character playerCharacter = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter;

            characterNameText.SetText(playerCharacter.LocalizedCharacterName);
            characterTitleText.SetText(playerCharacter.LocalizedTitle);

            // Rebuilds the layout of the text's parent straight away, so its size fits the new
            // name and title in this frame.
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(characterNameText.transform.parent.GetComponent<RectTransform>());
        }

        public void OnLanguageChanged()
        {
            // This event is only used while testing, so that TMP_Text wont go away with the current language.
            if (ReferenceSingleton<AssetsReference>.Instance.GameController.IsReleaseBuildWithDebug)
            {
                OnLocalizedTableLoaded();
            }
        }

        #endregion Methods
    }
}
