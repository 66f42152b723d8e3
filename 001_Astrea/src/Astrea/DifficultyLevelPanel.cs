/*
 * Drives one difficulty selector, anomaly or astrea depending on the DifficultyLevel asset, for
 * the current character. Initialize hides the selector behind question marks and a lock image
 * while that track's unlocked level is -1. Otherwise it fills in the level number, sprite and
 * tinted description and shows the arrow buttons. The arrows change the character's current level
 * by one, save it through SaveSystem, and show or hide themselves so the level stays between 0 and
 * the unlocked level. The description and sprite are rebuilt after every change.
 */
using GalreNia;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class DifficultyLevelPanel : MonoBehaviour
    {
        [Header("Difficulty Level")]
        [SerializeField] private DifficultyLevel difficultyLevel;

        [Header("Components")]
        [SerializeField] private TextMeshProUGUI difficultyLevelTitleText;
        [SerializeField] private GameObject[] objectsToHideIfHidden;
        [SerializeField] private GameObject lockedImage;
        [SerializeField] private TextMeshProUGUI difficultyLevelDescriptionText;
        [SerializeField] private TextMeshProUGUI difficultyLevelLevelText;
        [SerializeField] private GameObject previousDifficultyLevelButton;
        [SerializeField] private GameObject nextDifficultyLevelButton;
        [SerializeField] private Image difficultyLevelImage;

        [Header("Assets")]
        [SerializeField] private SaveSystem saveSystem;
        [SerializeField] private TintWordHandler tintWordHandler;

        private const string anomalyLevelTitleID = "AnomalyLevel";
        private const string astraLevelTitleID = "AstreaLevel";

        /// <summary>
        /// Chooses which of the two tracks every read and write in this class uses.
        /// </summary>
        private bool anomalyLevel => difficultyLevel.AnomalyLevel;

        public void Initialize()
        {
            bool isHidden = true;
            if (anomalyLevel)
            {
                // A value of -1 marks a track with nothing unlocked yet; any other value reveals
                // the panel.
                isHidden = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression.UnlockedAnomalyLevel == -1;
                ToggleHiddenObjects(isHidden);
            }
            else
            {
                isHidden = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression.UnlockedAstreaLevel == -1;
                ToggleHiddenObjects(isHidden);
            }

            if (!isHidden)
            {
                SetDifficultyLevelText();
                InitializeDifficultyLevelButtons();
            }
        }

        private void ToggleHiddenObjects(bool isHidden)
        {
            difficultyLevelTitleText.SetText(isHidden ? ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedQuestionMarkSixTimes() : GetDifficultyLevelTitleLocalizedText());
            objectsToHideIfHidden.SetActive(!isHidden);
            lockedImage.SetActive(isHidden);
        }

        private string GetDifficultyLevelTitleLocalizedText() => GetLocalizedString(anomalyLevel ? anomalyLevelTitleID : astraLevelTitleID);

        private string GetLocalizedString(string id) => ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id);

        private void SetDifficultyLevelText()
        {
            difficultyLevelDescriptionText.SetText(GetCurrentDifficultyLevelLocalizedDescription());

            // The last entry of DifficultyLevelDatas is the hidden level, shown as "?" with its
            // own sprite.
            if (IsHiddenLevel())
            {
                difficultyLevelLevelText.SetText("?");
                difficultyLevelImage.sprite = difficultyLevel.HiddenLevelSprite;
            }
            else
            {
                difficultyLevelLevelText.SetText(GetCurrentDifficultyLevel().ToString());
                difficultyLevelImage.sprite = difficultyLevel.NonHiddenLevelSprite;
            }

            // A level this character has already defeated replaces either sprite; the check uses
            // the anomaly or the astrea defeated list, matching the track.
            if (anomalyLevel && ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacterProgression.AnomalyLevelsDefeated.Contains(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacterCurrentAnomalyLevel) ||
                !anomalyLevel && ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacterProgression.AstreaLevelsDefeated.Contains(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacterCurrentAstreaLevel))
            {
                difficultyLevelImage.sprite = difficultyLevel.DefeatedLevelSprite;
            }
        }

        private int GetCurrentDifficultyLevel()
        {
            CharacterProgression characterProgression = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression;
            return !anomalyLevel ? characterProgression.CurrentAstreaLevel : characterProgression.CurrentAnomalyLevel;
        }

        private string GetCurrentDifficultyLevelLocalizedDescription()
        {
            // An every-X-turns effect takes priority; the plain level effect is used only when
            // there is none.
            Effect effectEveryXTurns = difficultyLevel.GetCurrentDifficultyLevelEveryXTurnsEffect();
            if (effectEveryXTurns == null)
            {
                effectEveryXTurns = difficultyLevel.GetCurrentDifficultyLevelEffect();
            }
            // The text is tinted in up to three passes, each working on the previous result: first
            // for the effect, then for the difficulty tag, then for purify and corrupt words.
            string description = difficultyLevel.GetLocalizedDifficultyLevelDescription(GetCurrentDifficultyLevel());
            if (effectEveryXTurns != null)
            {
                description = tintWordHandler.GetTintedDescriptionWithTags(description, new[] { effectEveryXTurns }, new Tag[] { });
            }
            Tag diffTag = difficultyLevel.GetCurrentDifficultyTag();
            if (diffTag != null)
            {
                description = tintWordHandler.GetTintedDescriptionWithTags(description, new Effect[] { }, new[] { diffTag }); ;
            }
            description = tintWordHandler.GetTintedDescriptionPurifyCorrupt(description);
            return description;
        }

        private void InitializeDifficultyLevelButtons()
        {
            // Previous shows only above level 0, and next only below the unlocked level; for
            // example, at level 2 with 3 unlocked, both arrows show.
            previousDifficultyLevelButton.SetActive(GetCurrentDifficultyLevel() > 0);
            nextDifficultyLevelButton.SetActive(GetCurrentDifficultyLevel() < GetUnlockedLevel());
        }

        public void PreviousDifficultyLevelButtonPressed()
        {
            // Stepping down from 1 to 0 hides previous. Arriving one below the unlocked level
            // brings next back at normal scale; for example, with 3 unlocked, going from 3 to 2
            // shows next again.
            ModifyCurrentDifficultyLevel(-1);
            if (GetCurrentDifficultyLevel() == 0)
            {
                previousDifficultyLevelButton.SetActive(false);
            }
            if (GetCurrentDifficultyLevel() == GetUnlockedLevel() - 1)
            {
                nextDifficultyLevelButton.transform.localScale = Vector3.one;
                nextDifficultyLevelButton.SetActive(true);
            }
            SetDifficultyLevelText();
        }

        public void NextDifficultyLevelButtonPressed()
        {
            // Reaching the unlocked level hides next. Arriving at 1 brings previous back, scaled
            // by -1 on every axis so it is mirrored; for example, with 3 unlocked, going from 2 to
            // 3 hides next.
            ModifyCurrentDifficultyLevel(1);
            if (GetCurrentDifficultyLevel() == GetUnlockedLevel())
            {
                nextDifficultyLevelButton.SetActive(false);
            }
            if (GetCurrentDifficultyLevel() == 1)
            {
                previousDifficultyLevelButton.transform.localScale = Vector3.one * -1;
                previousDifficultyLevelButton.SetActive(true);
            }
            SetDifficultyLevelText();
        }

        private int GetUnlockedLevel()
        {
            CharacterProgression characterProgression = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression;
            return !anomalyLevel ? characterProgression.UnlockedAstreaLevel : characterProgression.UnlockedAnomalyLevel;
        }

        private void ModifyCurrentDifficultyLevel(int amount)
        {
            // The range is kept by which arrows are visible, not here; each change is saved at
            // once for the matching track.
            CharacterProgression characterProgression = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression;
            if (anomalyLevel)
            {
                characterProgression.CurrentAnomalyLevel += amount;
                saveSystem.SaveCurrentAnomalyLevelCurrentCharacter();
            }
            else
            {
                characterProgression.CurrentAstreaLevel += amount;
                saveSystem.SaveCurrentAstreaLevelCurrentCharacter();
            }
        }

        private bool IsHiddenLevel()
        {
            // For example, with 6 level entries, level 5 is the hidden one.
            int levelsCount = difficultyLevel.DifficultyLevelDatas.Length;
            return GetCurrentDifficultyLevel() == levelsCount - 1;
        }
    }
}
