/*
 * Drives the graphics options: screen mode, resolution, quality, vsync and frame-rate cap.
 * Initialize builds each control from saved values or defaults. With onlyVisual it only updates
 * the controls, and otherwise it also applies the settings. Each control change applies at once
 * through its listener. CacheValues snapshots the control values, ResetGraphicSettings restores
 * and reapplies that snapshot, and SaveGraphicSetting re-snapshots and writes every cache to the
 * SaveSystem. Resolution and FPS indexes refer to the filtered lists built during loading, not to
 * the fixed candidate arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Astrea
{
    public class GraphicsSettings : MonoBehaviour
    {
        [Header("Dropdown Localizers")]
        [SerializeField] private DropdownLocalizer[] dropdownLocalizers;

        [Header("GameObject Components")]
        [SerializeField] private GameObject screenDropdownGameObject;
        [SerializeField] private GameObject vsyncToggleGameObject;
        [SerializeField] private GameObject resolutionGameObject;
        [SerializeField] private GameObject qualityGameObject;

        [Header("Components")]
        [SerializeField] private TMP_Dropdown qualityDropdown;
        [SerializeField] private TMP_Dropdown resolutionDropdown;
        [SerializeField] private TMP_Dropdown screenDropdown;
        [SerializeField] private TMP_Dropdown fpsDropdown;
        [SerializeField] private Toggle vsyncToggle;
        [SerializeField] private Canvas graphicsCanvas;

        [Header("Save System")]
        [SerializeField] private SaveSystem saveSystem;

        private int qualityCache;
        private int resolutionCache;
        private int screenCache;
        private int fpsCache;
        private bool vsyncCache;

        /// <summary>
        /// Mode passed to Screen.SetResolution. LoadScreenModes resets it and SetScreen updates it,
        /// so screen modes load before resolutions.
        /// </summary>
        private FullScreenMode fullScreenMode = FullScreenMode.ExclusiveFullScreen;
        /// <summary>
        /// Order matches the screen dropdown, so a saved or selected screen index indexes this
        /// list.
        /// </summary>
        private List<FullScreenMode> modeOptions = new List<FullScreenMode> { FullScreenMode.ExclusiveFullScreen, FullScreenMode.FullScreenWindow, FullScreenMode.Windowed };
        /// <summary>
        /// Candidates that fit the display. Dropdown index i refers to resolutions[i].
        /// </summary>
        private List<Resolution> resolutions = new List<Resolution>();
        /// <summary>
        /// Frame-rate caps not above the display refresh rate. Dropdown index i refers to
        /// fpsOptions[i].
        /// </summary>
        private List<int> fpsOptions = new List<int>();

        private bool blockResolution = true;

        /// <summary>
        /// Refresh rate is ignored, so two modes of the same size count as equal.
        /// </summary>
        private bool EqualsResolution(Resolution a, Resolution b)
        {
            return a.width == b.width && a.height == b.height;
        }

        /// <summary>
        /// In exclusive fullscreen the display mode is reported; in other modes the window size
        /// from Screen.width and Screen.height is used.
        /// </summary>
        private Resolution GetCurrentResolution()
        {
            if (Screen.fullScreenMode == FullScreenMode.ExclusiveFullScreen)
            {
                return Screen.currentResolution;
            }
            else
            {
                return new Resolution { width = Screen.width, height = Screen.height };
            }
        }

        public void Initialize(bool onlyVisual)
        {
            Debug.Log("INITIALIZIZE");

            InitializeDropdownsLocalizers();

            // Screen mode must load first because LoadResolutions applies the resolution with
            // fullScreenMode.
            LoadScreenModes(onlyVisual);
            LoadResolutions(onlyVisual);
            LoadQuality(onlyVisual);
            LoadVSync(onlyVisual);
            LoadFps(onlyVisual);

            // On first play the caches stay unset here. SettingsPanel then calls
            // SaveGraphicSetting, which fills them before writing.
            if(!saveSystem.FirstTimePlaying())
                CacheValues();
        }
        private void InitializeDropdownsLocalizers()
        {
            for (int i = 0; i < dropdownLocalizers.Length; i++)
                dropdownLocalizers[i].Initialize();
        }

        public void GraphicsTabPressed()
        {
            graphicsCanvas.gameObject.SetActive(true);
            graphicsCanvas.enabled = true;
        }

        public void OtherTabPressed()
        {
            graphicsCanvas.gameObject.SetActive(false);
            graphicsCanvas.enabled = false;
        }

        #region Quality

        private void LoadQuality(bool onlyVisual)
        {
            int savedQualityIndex = -1;

            if (saveSystem.HasQualitySaveKey())
            {
                savedQualityIndex = saveSystem.LoadQuality();
            }
            else
            {
                // Default quality index when nothing has been saved.
                savedQualityIndex = 1;
            }

            qualityDropdown.onValueChanged.RemoveAllListeners();
            qualityDropdown.onValueChanged.AddListener(SetQuality);
            // Sets the value without notifying, so the listener does not apply it. Applying
            // happens explicitly below when onlyVisual is false.
            qualityDropdown.SetValueWithoutNotify(savedQualityIndex);

            if (onlyVisual)
                return;

            SetQuality(savedQualityIndex);
        }

        private void SetQuality(int index)
        {
            // Out-of-range indexes, such as a saved index beyond the dropdown options, are
            // ignored.
            if (index >= 0 && index < qualityDropdown.options.Count)
            {
                QualitySettings.SetQualityLevel(index);
            }
        }

        private void SaveQuality()
        {
            saveSystem.SaveQuality(qualityCache);
        }
        #endregion
        #region Resolution
        private void LoadResolutions(bool onlyVisual)
        {
            Resolution[] resolutionOptions = new Resolution[]
            {
                CreateResolution((int)(426*1f), (int)(240*1f)),
                CreateResolution((int)(640*1f), (int)(360*1f)),
                CreateResolution((int)(854*1f), (int)(480*1f)),
                CreateResolution((int)(1280*1f), (int)(720*1f)),
                CreateResolution((int)(1600*1f), (int)(900*1f)),
                CreateResolution((int)(1920*1f), (int)(1080*1f)),
                CreateResolution((int)(2560*1f), (int)(1440*1f)),
                CreateResolution((int)(3840*1f), (int)(2160*1f))
            };

            resolutionDropdown.ClearOptions();
            resolutions.Clear();

            int defaultIndex = -1;
            List<string> resolutionStrings = new List<string>();

            for (int i = 0; i < resolutionOptions.Length; i++)
            {
                string resString = string.Format("{0} x {1}", resolutionOptions[i].width, resolutionOptions[i].height);

                // Candidates grow in both width and height, so the kept entries form a prefix and
                // i equals the entry's index in resolutions. On a 1920x1080 display six are kept
                // and defaultIndex ends at 5 (1920x1080). A display smaller than 426x240 keeps
                // none and leaves -1.
                if (!resolutionStrings.Contains(resString) && resolutionOptions[i].height <= Display.main.systemHeight && resolutionOptions[i].width <= Display.main.systemWidth)
                {
                    resolutions.Add(resolutionOptions[i]);
                    resolutionStrings.Add(resString);

                    defaultIndex = i;
                }
            }
            resolutionDropdown.AddOptions(resolutionStrings);

            if (saveSystem.HasResolutionWidthSaveKey())
            {
                int savedResolutionWidth = saveSystem.LoadResolutionWidth();
                int savedResolutionHeight = saveSystem.LoadResolutionHeight();

                Resolution savedResolution = new Resolution();
                savedResolution.width = savedResolutionWidth;
                savedResolution.height = savedResolutionHeight;

                int defaultResolutionIndex = defaultIndex;

                // The saved size is looked up among fitting resolutions. A saved 2560x1440 on a
                // 1080p display is not found and falls back to the largest fitting entry.
                defaultIndex = resolutions.FindIndex((res) =>
                {
                    return EqualsResolution(res, savedResolution);
                });

                if (defaultIndex == -1)
                {
                    defaultIndex = defaultResolutionIndex;
                }
            }

            if (defaultIndex >= 0)
            {
                // Assigning value here notifies any listeners still attached from an earlier
                // Initialize, since they are replaced only below.
                resolutionDropdown.value = defaultIndex;
            }

            resolutionDropdown.RefreshShownValue();

            resolutionDropdown.onValueChanged.RemoveAllListeners();
            resolutionDropdown.onValueChanged.AddListener(SetResolution);

            if (onlyVisual)
                return;

            // When nothing fits, defaultIndex is -1 and SetResolution does nothing.
            SetResolution(defaultIndex);
        }
        Resolution CreateResolution(int width, int heigth)
        {
            return new Resolution { width = width, height = heigth };
        }
        public void SetResolution(int index)
        {
            if (index >= 0 && index < resolutions.Count)
            {
                Resolution selectedResolution = resolutions[index];

                // Screen.SetResolution is skipped when the current size already matches.
                if (!EqualsResolution(GetCurrentResolution(), selectedResolution))
                {
                    SetLocalResolution(selectedResolution.width, selectedResolution.height, fullScreenMode);
                }
            }
        }
        private void SetLocalResolution(int width, int height, FullScreenMode fullscreenMode)
        {
            Screen.SetResolution(width, height, fullscreenMode);
        }
        private void SaveResolution()
        {
            // Uses resolutionCache as an index into resolutions, so CacheValues must have run
            // first.
            Resolution resolution = resolutions[resolutionCache];

            saveSystem.SaveResolutionWidth(resolution.width);
            saveSystem.SaveResolutionHeight(resolution.height);
        }
        /// <summary>
        /// Applies the resolution and then yields one frame. It has effect only when started with
        /// StartCoroutine.
        /// </summary>
        IEnumerator AdjustResolutionAndCamera(int width, int height, FullScreenMode fullScreenMode)
        {
            SetLocalResolution(width, height, fullScreenMode);
            yield return null;
        }
        #endregion
        #region Screen
        private void LoadScreenModes(bool onlyVisual)
        {
            fullScreenMode = FullScreenMode.ExclusiveFullScreen;
            int defaultIndex = -1;

            if (saveSystem.HasScreenModeSaveKey())
            {
                defaultIndex = saveSystem.LoadScreenMode();
            }
            else
            {
                //Default Window
                defaultIndex = modeOptions.FindIndex((mode) => mode == FullScreenMode.FullScreenWindow);
            }

            screenDropdown.SetValueWithoutNotify(defaultIndex);
            screenDropdown.onValueChanged.RemoveAllListeners();
            screenDropdown.onValueChanged.AddListener(SetScreen);

            if (onlyVisual)
                return;

            SetScreen(defaultIndex);
        }
        
        /// <summary>
        /// Exact float comparison of scaled sides: 1920x1080 gives 120 and 120, which is true.
        /// 2560x1080 gives 160 and 120, which is false.
        /// </summary>
        private bool IsOnAspectRatio(float width, float height, float wProportion, float hProportion)
        {
            return ((width / wProportion) == (height / hProportion));
        }

        public void SetScreen(int index)
        {
            if (index < 0)
                return;

            if (index >= modeOptions.Count)
                return;

            fullScreenMode = modeOptions[index];

            // The field is still updated when the mode already matches, so later SetResolution
            // calls use it.
            if (fullScreenMode == Screen.fullScreenMode)
                return;

            // Exclusive fullscreen is only allowed on 16:9 displays. Otherwise it becomes
            // FullScreenWindow, with no Screen change if that mode is already active.
            if (fullScreenMode == FullScreenMode.ExclusiveFullScreen)
            {
                if (!IsOnAspectRatio(Display.main.systemWidth, Display.main.systemHeight, 16, 9))
                {
                    if (Screen.fullScreenMode == FullScreenMode.FullScreenWindow)
                    {
                        fullScreenMode = FullScreenMode.FullScreenWindow;
                        return;
                    }
                    else
                    {
                        fullScreenMode = FullScreenMode.FullScreenWindow;
                    }
                }
            }

            Screen.fullScreenMode = fullScreenMode;
        }

        private void SaveScreen()
        {
           saveSystem.SaveScreenMode(screenCache);
        }
        #endregion
        #region FPS
        private void LoadFps(bool onlyVisual)
        {
            int[] availableFPSOptions = new int[] { 30, 60, 75, 90, 120, 144, 165, 180, 200, 240, 300, 360 };

            fpsDropdown.ClearOptions();
            fpsOptions.Clear();

            List<string> fpsOptionsToString = new List<string>();
            int defaultIndex = -1;
            bool isFirstTime = !saveSystem.HasFpsIndexSaveKey();

            RefreshRate refreshRateRatio = Screen.currentResolution.refreshRateRatio;
            // A zero denominator avoids dividing by zero. An unknown rate (0) is then treated as
            // 60 Hz.
            int refreshRate = refreshRateRatio.denominator == 0 ? 0 : (int)Math.Round(refreshRateRatio.value);

            if (refreshRate == 0)
                refreshRate = 60;

            for (int i = 0; i < availableFPSOptions.Length; i++)
            {
                int fpsOption = availableFPSOptions[i];

                // Only caps up to the refresh rate are kept. At 144 Hz that is 30, 60, 75, 90, 120
                // and 144, six options. Being ascending, they form a prefix, so i matches the
                // fpsOptions index for kept entries.
                if (refreshRate >= fpsOption)
                {
                    fpsOptions.Add(availableFPSOptions[i]);
                    fpsOptionsToString.Add(availableFPSOptions[i].ToString());
                }

                if (isFirstTime)
                {
                    if (refreshRate == fpsOption)
                        defaultIndex = i;
                }
                else
                {
                    if (Application.targetFrameRate == fpsOption)
                        defaultIndex = i;
                }
            }

            

            fpsDropdown.AddOptions(fpsOptionsToString);

            fpsDropdown.onValueChanged.RemoveAllListeners();
            fpsDropdown.onValueChanged.AddListener(SetFps);

            int savedFpsIndex = -1;

            // Once a save exists, the saved index is used and the defaultIndex search above is
            // unused.
            if (!isFirstTime)
            {
                savedFpsIndex = saveSystem.LoadFpsIndex();
            }
            else
            {
                // The refresh rate is not a candidate, so fall back to 60. At 100 Hz the options
                // are 30, 60, 75 and 90, and 60 is at index 1. At 50 Hz only 30 is kept and the
                // index stays -1.
                if (defaultIndex == -1)
                {
                    for (int i = 0; i < fpsOptions.Count; i++)
                    {
                        if (fpsOptions[i] == 60)
                        {
                            defaultIndex = i;
                        }
                    }
                }

                savedFpsIndex = defaultIndex;
            }

            fpsDropdown.value = savedFpsIndex;
            fpsDropdown.RefreshShownValue();

            if (onlyVisual)
                return;

            // SetFps ignores -1 and out-of-range indexes.
            SetFps(savedFpsIndex);
        }

        public void SetFps(int index)
        {
            if (index >= 0 && index < fpsOptions.Count)
            {
                Application.targetFrameRate = fpsOptions[index];
            }
        }

        private void SaveFpsIndex()
        {
            saveSystem.SaveFpsIndex(fpsCache);
        }
        #endregion
        #region VSync
        private void LoadVSync(bool onlyVisual)
        {
            // The stored vsync flag drives both the toggle and vSyncCount.
            bool isFullscreen = saveSystem.LoadVsync();
            vsyncToggle.isOn = isFullscreen;

            // On visual-only loads the toggle's listeners are left as they were and vSyncCount is
            // not touched.
            if (onlyVisual)
                return;

            vsyncToggle.onValueChanged.RemoveAllListeners();
            vsyncToggle.onValueChanged.AddListener(SetVSync);

            // A value of 1 syncs to every vertical blank. While vSyncCount is non-zero, Unity
            // ignores targetFrameRate.
            QualitySettings.vSyncCount = isFullscreen ? 1 : 0;
        }

        public void SetVSync(bool enabled)
        {
            QualitySettings.vSyncCount = enabled ?  1 : 0;
        }

        public void SaveVSync()
        {
            saveSystem.SaveVsync(vsyncCache);
        }
        #endregion
        
        /// <summary>
        /// Snapshot of the control values. Reset and save both read these fields.
        /// </summary>
        private void CacheValues()
        {
            qualityCache = qualityDropdown.value;
            resolutionCache = resolutionDropdown.value;
            screenCache = screenDropdown.value;
            fpsCache = fpsDropdown.value;
            vsyncCache = vsyncToggle.isOn;
        }

        /// <summary>
        /// Assigning an unchanged value to a dropdown or toggle raises no event, so each setting is
        /// also reapplied explicitly below.
        /// </summary>
        public void ResetGraphicSettings()
        {
            qualityDropdown.value = qualityCache;
            resolutionDropdown.value = resolutionCache;
            screenDropdown.value = screenCache;
            fpsDropdown.value = fpsCache;
            vsyncToggle.isOn = vsyncCache;

            SetQuality(qualityCache);
            SetResolution(resolutionCache);
            SetScreen(screenCache);
            SetFps(fpsCache);
            SetVSync(vsyncCache);
        }

        /// <summary>
        /// Caches first, so the save methods write what the controls currently show.
        /// </summary>
        public void SaveGraphicSetting()
        {
            CacheValues();

            SaveQuality();
            SaveResolution();
            SaveScreen();
            SaveFpsIndex();
            SaveVSync();
        }
    }
}
