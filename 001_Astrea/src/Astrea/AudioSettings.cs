/*
 * Drives the audio options page by mapping three slider and toggle pairs onto the master, music
 * and sound-effect VCAs in FMOD, with values persisted through the save system. InitializeSounds
 * must run first: it fetches the VCA handles, loads each channel from saved keys and snapshots the
 * result into the cache fields. Slider and toggle callbacks then change the VCAs live without
 * saving. ResetAudioSettings rolls the UI and VCAs back to the cached snapshot. SaveAudioSetting
 * re-snapshots the current UI and writes it out, so the snapshot always matches the last saved or
 * loaded state.
 */
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;
using FMOD.Studio;
using TMPro;

namespace Astrea
{
    public class AudioSettings : MonoBehaviour
    {
        [SerializeField, Header("Components")] private Canvas audioCanvas;

        [SerializeField, Header("Master")] private TextMeshProUGUI masterText;
        [SerializeField] private Slider masterSlider;
        [SerializeField] private Toggle masterToggle;
        /// <summary>
        /// VCA handles stay at their default value until InitializeSounds fills them, so the Set
        /// and Toggle methods must not be called before that.
        /// </summary>
        private VCA masterVCA;
        
        [SerializeField, Header("BGM")] private TextMeshProUGUI bgmText;
        [SerializeField] private Slider bgmSlider;
        [SerializeField] private Toggle bgmToggle;
        private VCA bgmVCA;
        
        [SerializeField, Header("SFX")] private TextMeshProUGUI sfxText;
        [SerializeField] private Slider sfxSlider;
        [SerializeField] private Toggle sfxToggle;
        private VCA sfxVCA;

        [SerializeField, Header("Save System")] private SaveSystem saveSystem;

        /// <summary>
        /// The snapshot used by ResetAudioSettings, taken at load and at save. The mute caches hold
        /// each toggle's isOn value, where true means the channel is audible.
        /// </summary>
        private float masterVolumeCache;
        private bool masterMuteCache;
        private float bgmVolumeCache;
        private bool bgmMuteCache;
        private float sfxVolumeCache;
        private bool sfxMuteCache;

        /// <summary>
        /// saveSystem must be assigned before this runs. CacheValues is called last so the reset
        /// baseline is the state just loaded.
        /// </summary>
        public void InitializeSounds()
        {
            masterVCA = GetVCA("master_fader");
            bgmVCA = GetVCA("music_fader");
            sfxVCA = GetVCA("sfx_fader");

            InitializeVolume(masterText, masterSlider, masterToggle, masterVCA, saveSystem.MasterVolumeSaveString, saveSystem.MasterMuteSaveString);
            InitializeVolume(bgmText, bgmSlider, bgmToggle, bgmVCA, saveSystem.BgmVolumeSaveString, saveSystem.BgmMuteSaveString);
            InitializeVolume(sfxText, sfxSlider, sfxToggle, sfxVCA, saveSystem.SfxVolumeSaveString, saveSystem.SfxMuteSaveString);
            CacheValues();
        }

        /// <summary>
        /// For example, "sfx_fader" becomes the path "vca:/sfx_fader".
        /// </summary>
        private VCA GetVCA(string vcaName) => RuntimeManager.GetVCA($"vca:/{vcaName}");

        /// <summary>
        /// Volume defaults to 1 when no saved key exists. A saved mute value of true turns the
        /// toggle on and applies the volume. False turns the toggle off and sets the VCA to 0. A
        /// missing mute key is treated like true. Example: saved volume 0.4 and mute false gives
        /// slider 0.4, text "40" and a VCA at 0.
        /// </summary>
        private void InitializeVolume(TextMeshProUGUI text, Slider slider, Toggle toggle, VCA volumeVCA, string volumeKey, string muteKey)
        {
            float tempVolume = 1f;
            
            if (saveSystem.HasKeyOnPlayerPrefs(volumeKey))
            {
                tempVolume = saveSystem.LoadVolume(volumeKey);
            }

            slider.value = tempVolume;
            // The text is read back from slider.value rather than tempVolume, so it shows whatever
            // value the slider actually accepted.
            text.text = GetClampedValueText(slider.value);
            
            if (saveSystem.HasKeyOnPlayerPrefs(muteKey))
            {
                if (saveSystem.LoadMute(muteKey))
                {
                    volumeVCA.setVolume(tempVolume);
                    toggle.isOn = true;
                }
                else
                {
                    volumeVCA.setVolume(0f);
                    toggle.isOn = false;
                }
            }
            else
            {
                volumeVCA.setVolume(tempVolume);
                toggle.isOn = true;
            }
        }

        #region Set&Toggle
        public void SetMasterVolume(float value) => SetVolume(value, masterVCA, masterToggle, masterText);
        public void ToggleMaster(bool toggle) => ToggleSound(toggle, masterVCA, masterSlider);
        public void SetBGMVolume(float value) => SetVolume(value, bgmVCA, bgmToggle, bgmText);
        public void ToggleBgm(bool toggle) => ToggleSound(toggle, bgmVCA, bgmSlider);
        public void SetSFXVolume(float value) => SetVolume(value, sfxVCA, sfxToggle, sfxText);
        public void ToggleSfx(bool toggle) => ToggleSound(toggle, sfxVCA, sfxSlider);

        /// <summary>
        /// With the toggle off, only the label changes and the VCA stays at 0. ToggleSound later
        /// picks the new level up from the slider.
        /// </summary>
        private void SetVolume(float value, VCA volumeVCA, Toggle toggle, TextMeshProUGUI text)
        {
            if (toggle.isOn)
            {
                volumeVCA.setVolume(value);
            }
            text.text = GetClampedValueText(value);
        }

        /// <summary>
        /// Turning the toggle on restores the slider's current value rather than a remembered one.
        /// </summary>
        private void ToggleSound(bool toggle, VCA volumeVCA, Slider slider) =>
            volumeVCA.setVolume(toggle ? slider.value : 0f);
        #endregion

        private void SaveVolume(string volumeKey, float value) => saveSystem.SaveVolume(volumeKey, value);
        private void SaveMute(string muteKey, bool value) => saveSystem.SaveMute(muteKey, value);

        /// <summary>
        /// Scales the 0 to 1 value to a whole percentage, rounded by "F0": 0.756 shows as "76".
        /// </summary>
        private string GetClampedValueText(float value) => (value * 100).ToString("F0");

        #region Tabs

        /// <summary>
        /// Both the GameObject and the Canvas component are switched, so the page is shown and
        /// rendered together.
        /// </summary>
        public void AudioTabPressed()
        {
            audioCanvas.gameObject.SetActive(true);
            audioCanvas.enabled = true;
        }

        public void OtherTabPressed()
        {
            audioCanvas.gameObject.SetActive(false);
            audioCanvas.enabled = false;
        }

        #endregion
        #region Cache
        private void CacheValues()
        {
            CacheVolume(masterSlider, ref masterVolumeCache);
            CacheVolume(bgmSlider, ref bgmVolumeCache);
            CacheVolume(sfxSlider, ref sfxVolumeCache);

            CacheMute(masterToggle, ref masterMuteCache);
            CacheMute(bgmToggle, ref bgmMuteCache);
            CacheMute(sfxToggle, ref sfxMuteCache);
        }

        private void CacheVolume(Slider slider, ref float valueCache) => valueCache = slider.value;
        private void CacheMute(Toggle toggle, ref bool valueCache) => valueCache = toggle.isOn;

        #endregion
        /// <summary>
        /// Reverts to the snapshot without writing anything. Sliders and toggles are set first so
        /// SetVolume sees the restored toggle state. The Toggle calls then set the final VCA level.
        /// Example: cached volume 0.6 with toggle off gives text "60", no VCA change from
        /// SetVolume, and then a VCA of 0.
        /// </summary>
        public void ResetAudioSettings()
        {
            masterSlider.value = masterVolumeCache;
            bgmSlider.value = bgmVolumeCache;
            sfxSlider.value = sfxVolumeCache;

            masterToggle.isOn = masterMuteCache;
            bgmToggle.isOn = bgmMuteCache;
            sfxToggle.isOn = sfxMuteCache;

            SetMasterVolume(masterVolumeCache);
            SetBGMVolume(bgmVolumeCache);
            SetSFXVolume(sfxVolumeCache);

            ToggleMaster(masterMuteCache);
            ToggleBgm(bgmMuteCache);
            ToggleSfx(sfxMuteCache);
        }

        /// <summary>
        /// Re-caching first makes the saved values and the next reset baseline the same state.
        /// </summary>
        public void SaveAudioSetting()
        {
            CacheValues();

            SaveVolume(saveSystem.MasterVolumeSaveString, masterVolumeCache);
            SaveVolume(saveSystem.BgmVolumeSaveString, bgmVolumeCache);
            SaveVolume(saveSystem.SfxVolumeSaveString, sfxVolumeCache);

            SaveMute(saveSystem.MasterMuteSaveString, masterMuteCache);
            SaveMute(saveSystem.BgmMuteSaveString, bgmMuteCache);
            SaveMute(saveSystem.SfxMuteSaveString, sfxMuteCache);
        }
    }
}
