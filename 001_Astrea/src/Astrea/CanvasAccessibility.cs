/*
 * Runs the accessibility tab of the settings screen: language, screen shake, VFX disabling and
 * data-collection consent. Initialize reads each setting from SaveSystem into its control and into
 * a cache field that holds the last saved value. A language picked in the dropdown takes effect at
 * once (locale and font fallbacks) but is written only when SaveSettings runs. ResetSettings puts
 * the controls and the language back to the caches. In battle scenes the language dropdown is
 * locked unless the build has IsReleaseBuildWithDebug set.
 */
using System.Collections.Generic;
using UnityEngine;
using GalreNia.Events;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;

namespace Astrea
{
    public class CanvasAccessibility : MonoBehaviour
    {
        [Header("Game Controller")]
        [SerializeField]
        GameController gameController;
        
        [Header("Save System")]
        [SerializeField]
        SaveSystem saveSystem;

        [Header("Components")]
        [SerializeField]
        Canvas accessibilityCanvas;
        [SerializeField]
        RectTransform rectTransformVLayoutContent;

        [Header("Language Settings")]
        [SerializeField]
        Locale[] locales;
        [SerializeField]
        GameObject lockedLanguageIcon;
        [SerializeField]
        LanguagesDropdown languageDropdown;
        [SerializeField]
        VoidEvent OnLanguageChanged;
        [SerializeField]
        List<TMP_FontAsset> defaultFontAssets;
        /// <summary>
        /// Pairs a base font asset with the font asset that UpdateFontAssetsFallbacks puts first in
        /// its fallback table.
        /// </summary>
        [System.Serializable]
        public class ExtraCharactersFontAssetAttached
        {
            public TMP_FontAsset baseFontAsset;
            public TMP_FontAsset extraCharactersFontAsset;
        }
        [SerializeField]
        List<ExtraCharactersFontAssetAttached> extraCharactersFontAssetsAttached;
        [SerializeField]
        TMP_FontAsset japaneseFontAsset;
        [SerializeField]
        TMP_FontAsset simplifiedChineseFontAsset;
        [SerializeField]
        TMP_FontAsset traditionalChineseFontAsset;
        /// <summary>
        /// Language index last loaded or saved; SaveLanguage writes only when
        /// LanguagesIndexes.LanguageIndex differs from it, and ResetSettings restores it.
        /// </summary>
        int cacheLanguageIndex;

        [Header("Disable VFX Setting")]
        [SerializeField]
        Toggle disableVFXSettingToggle;
        [SerializeField]
        BoolEvent OnDisableVFXToggle;
        bool disableVFXSettingCache;

        [Header("Screen Shake")]
        [SerializeField]
        Toggle screenshakeToggle;
        [SerializeField]
        BoolEvent OnScreenShakeToggle;
        /// <summary>
        /// Starts true, matching the default LoadScreenshake uses when nothing was saved.
        /// </summary>
        bool screenshakeCache = true;

        [Header("Data Collection")]
        [SerializeField]
        Toggle dataCollectionToggle;
        bool dataCollectionCache;

        public void Initialize(bool onlyVisual)
        {
            VerifySceneToLockLanguage();

            LoadLanguage(onlyVisual);
            LoadScreenshake();
            LoadDisableVFXSetting();
            LoadDataCollection();
        }

        void LoadLanguage(bool onlyVisual)
        {
            // The cache takes the loaded value, so an unchanged language is not saved again.
            LanguagesIndexes.LoadLanguage(saveSystem);
            cacheLanguageIndex = LanguagesIndexes.LanguageIndex;
            languageDropdown.SetSelectedLanguage(LanguagesIndexes.LanguageIndex);

            // With onlyVisual the dropdown shows the saved language, but the locale and font
            // fallbacks are left as they are.
            if (onlyVisual) return;

            // The locale array is indexed with CurrentLanguageIndex, not LanguageIndex;
            // ResetLanguageLocaleToAutoDetect sets LanguageIndex to AUTO_INDEX and still looks the
            // locale up this way.
            LocalizationSettings.SelectedLocale = locales[LanguagesIndexes.CurrentLanguageIndex];
            UpdateFontAssetsFallbacks();
        }

        void UpdateFontAssetsFallbacks()
        {
            // Clearing first stops fallbacks from piling up across language changes: each call
            // rebuilds a table as the font's paired extra-characters asset, if one is listed,
            // followed by at most one CJK font. Example: with Japanese current, a listed base font
            // ends up with [its extra asset, japaneseFontAsset] and an unlisted one with
            // [japaneseFontAsset].
            defaultFontAssets.InteractThroughItems((TMP_FontAsset fontAsset) => {
                fontAsset.fallbackFontAssetTable.Clear();
                // List.Find gives null when no pair names this base font, so such a font gets no
                // extra-characters fallback.
                ExtraCharactersFontAssetAttached extraCharactersFontAsset = extraCharactersFontAssetsAttached.Find((ExtraCharactersFontAssetAttached s) => s.baseFontAsset == fontAsset);
                if (extraCharactersFontAsset != null)
                {
                    fontAsset.fallbackFontAssetTable.Add(extraCharactersFontAsset.extraCharactersFontAsset);
                }
            });

            // Only one branch runs, so at most one CJK font is appended; any other language keeps
            // just the extra-characters fallback.
            if (LanguagesIndexes.IsCurrentLanguageSimplifiedChinese())
            {
                defaultFontAssets.InteractThroughItems((TMP_FontAsset fontAsset) => {
                    fontAsset.fallbackFontAssetTable.Add(simplifiedChineseFontAsset);
                });
            }
            else if (LanguagesIndexes.IsCurrentLanguageTraditionalChinese())
            {
                defaultFontAssets.InteractThroughItems((TMP_FontAsset fontAsset) => {
                    fontAsset.fallbackFontAssetTable.Add(traditionalChineseFontAsset);
                });
            }
            else if (LanguagesIndexes.IsCurrentLanguageJapanese())
            {
                defaultFontAssets.InteractThroughItems((TMP_FontAsset fontAsset) => {
                    fontAsset.fallbackFontAssetTable.Add(japaneseFontAsset);
                });
            }
        }

        void VerifySceneToLockLanguage()
        {
            // Locking needs both conditions: outside a battle scene, or in a build with
            // IsReleaseBuildWithDebug, the dropdown stays usable.
            if (GameScenesUtils.IsBattleScene() && !ReferenceSingleton<AssetsReference>.Instance.GameController.IsReleaseBuildWithDebug)
            {
                DisableLanguage();
            }
            else
            {
                EnableLanguage();
            }
        }

        void EnableLanguage()
        {
            languageDropdown.interactable = true;
            lockedLanguageIcon.SetActive(false);
        }

        void DisableLanguage()
        {
            languageDropdown.interactable = false;
            lockedLanguageIcon.SetActive(true);
        }

        void SaveLanguage()
        {
            // The cache is updated before the write, and an unchanged language is not written.
            if (cacheLanguageIndex != LanguagesIndexes.LanguageIndex)
            {
                cacheLanguageIndex = LanguagesIndexes.LanguageIndex;
                saveSystem.SaveLanguage(LanguagesIndexes.LanguageIndex);
            }
        }

        void LoadScreenshake()
        {
            // With no saved key, screen shake defaults to on.
            if (!saveSystem.HasScreenShakeSaveKey())
            {
                screenshakeToggle.isOn = true;
            }
            else
            {
                screenshakeToggle.isOn = saveSystem.LoadScreenShake();
            }
            screenshakeCache = screenshakeToggle.isOn;
        }

        /// <summary>
        /// Unlike SaveDataCollection, this writes and raises OnScreenShakeToggle on every call,
        /// whether or not the toggle changed.
        /// </summary>
        public void SaveScreenshake()
        {
            screenshakeCache = screenshakeToggle.isOn;
            saveSystem.SaveScreenShake(screenshakeCache);
            OnScreenShakeToggle.Raise(screenshakeCache);
        }

        void LoadDisableVFXSetting()
        {
            // With no saved key, the toggle is off, so VFX stay enabled.
            if (!saveSystem.HasDisableVFXSettingSaveKey())
            {
                disableVFXSettingToggle.isOn = false;
            }
            else
            {
                disableVFXSettingToggle.isOn = saveSystem.LoadDisableVFXSetting();
            }

            disableVFXSettingCache = disableVFXSettingToggle.isOn;
        }

        /// <summary>
        /// Writes and raises OnDisableVFXToggle on every call, changed or not.
        /// </summary>
        public void SaveDisableVFXSetting()
        {
            disableVFXSettingCache = disableVFXSettingToggle.isOn;
            saveSystem.SaveDisableVFXSetting(disableVFXSettingCache);
            OnDisableVFXToggle.Raise(disableVFXSettingCache);
        }
        
        void LoadDataCollection()
        {
            // A missing agreement key counts as consent not given.
            if (!saveSystem.HasAgreementSaveKey())
            {
                dataCollectionToggle.isOn = false;
            }
            else
            {
                dataCollectionToggle.isOn = saveSystem.LoadAgreement();
            }

            dataCollectionCache = dataCollectionToggle.isOn;
        }

        public void SaveDataCollection()
        {
            // Returns early when the toggle still matches the cache, so AnalyticsManager hears
            // only of an actual change of consent.
            if (dataCollectionCache == dataCollectionToggle.isOn)
            {
                return;
            }

            dataCollectionCache = dataCollectionToggle.isOn;
            saveSystem.SaveAgreement(dataCollectionCache);

            if (dataCollectionCache)
            {
                ReferenceSingleton<AnalyticsManager>.Instance.ConsentGiven();
            }
            else
            {
                ReferenceSingleton<AnalyticsManager>.Instance.ConsentRefused();
            }
        }

        public void ResetSettings()
        {
            // The language is reverted only when the live index has moved from the cache; unlike
            // OnValueChanged, OnLanguageChanged is not raised here.
            if (LanguagesIndexes.LanguageIndex != cacheLanguageIndex)
            {
                LanguagesIndexes.LanguageIndex = cacheLanguageIndex;
                languageDropdown.SetSelectedLanguage(cacheLanguageIndex);
                LocalizationSettings.SelectedLocale = locales[LanguagesIndexes.CurrentLanguageIndex];
                UpdateFontAssetsFallbacks();
            }

            // Toggles go back to their last saved values; nothing is written to SaveSystem.
            screenshakeToggle.isOn = screenshakeCache;
            disableVFXSettingToggle.isOn = disableVFXSettingCache;
            dataCollectionToggle.isOn = dataCollectionCache;
        }

        public void SaveSettings()
        {
            SaveLanguage();
            SaveScreenshake();
            SaveDisableVFXSetting();
            SaveDataCollection();
        }

        public void AccessibilityTabPressed()
        {
            // Both the GameObject and the Canvas component are switched; OtherTabPressed turns
            // both off.
            accessibilityCanvas.gameObject.SetActive(true);
            accessibilityCanvas.enabled = true;
        }

        public void OtherTabPressed()
        {
            accessibilityCanvas.gameObject.SetActive(false);
            accessibilityCanvas.enabled = false;
        }

        public void OnValueChanged(int value)
        {
            // The value argument is a dropdown position, not a language index, because inactive
            // languages have no position; GetSelectedLanguage converts it.
            LanguagesIndexes.LanguageIndex = languageDropdown.GetSelectedLanguage();
            LocalizationSettings.SelectedLocale = locales[LanguagesIndexes.CurrentLanguageIndex];
            UpdateFontAssetsFallbacks();
            OnLanguageChanged.Raise();
        }
        
        public void OnIntroductionCutsceneButtonClick()
        {
            gameController.GoToIntroCutscene();
        }

        public void ResetLanguageLocaleToAutoDetect()
        {
            // Clears the static SettingsPanel.alreadyInitialized flag and selects the auto-detect
            // locale; the choice is not saved, and font fallbacks are not rebuilt here.
            SettingsPanel.alreadyInitialized = false;
            LanguagesIndexes.LanguageIndex = LanguagesIndexes.AUTO_INDEX;
            LocalizationSettings.SelectedLocale = locales[LanguagesIndexes.CurrentLanguageIndex];
        }
    }
}
