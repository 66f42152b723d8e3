/*
 * Runs the level-up screen as a chain of callbacks from other animations. Initialize fills in the
 * level number, picks the level or max-level label, turns on the level-up VFX and shows the
 * current character's name. When the gauge zoom ends, the texts fade in and, after a delay, the
 * unlockables panel opens for the stored level. When that panel's fade-out ends, the texts fade
 * out and the VFX is switched off. Initialize has to run before GaugeZoomAnimationEnded, because
 * characterLevel is the state they share.
 */
using DG.Tweening;
using GalreNia;
using TMPro;
using UnityEngine;

namespace Astrea
{
    public class LevelUpPanel : MonoBehaviour
    {
        [Header("Animation")]
        [SerializeField] private float delayToShowUnlock=default;
        
        [Header("Components")]
        [SerializeField] private UnlockablesPanel unlockablesPanel=default;
        [SerializeField] private FadeCanvasGroup youveReachedAndLevelTexts=default;
        [SerializeField] private TextMeshProUGUI levelNumberText=default;
        [SerializeField] private GameObject levelText=default;
        [SerializeField] private GameObject maxLevelText=default;
        [SerializeField] private GameObject characterLevelUpVFX=default;
        [SerializeField] private TextMeshProUGUI characterNameText=default;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup=default;

        /// <summary>
        /// Set by Initialize and later passed to UnlockablesPanel.Initialize, which reads entry
        /// characterLevel - 1. If it is left at its default of 0, that read is at index -1.
        /// </summary>
        int characterLevel = 0;
        public void Initialize(int characterLevel)
        {
            this.characterLevel = characterLevel;
		    
            // The two labels are exclusive. Level 6 shows only the max-level text, and any other
            // value shows only the level text.
            maxLevelText.SetActive(characterLevel == 6);
            levelText.SetActive(characterLevel != 6);
            characterLevelUpVFX.SetActive(true);
            levelNumberText.SetText(characterLevel.ToString());
		    
            characterNameText.SetText(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.LocalizedCharacterName);
        }

        /// <summary>
        /// The delay of delayToShowUnlock seconds starts only after the fade-in completes, so the
        /// unlockables appear after the texts are fully visible.
        /// </summary>
        public void GaugeZoomAnimationEnded()
        {
            youveReachedAndLevelTexts.Fade(true, () =>
            {
                InvokeAlternatives.Invoke(this, delayToShowUnlock, () =>
                {
                    unlockablesPanel.Initialize(characterLevel);
                });
            });
        }
	    /// <summary>
	    /// Called from UnlockablesPanel.ContinueButtonPressed once that panel has faded out. The
	    /// VFX stays on until this fade-out finishes.
	    /// </summary>
	    public void UnlockablesPanelFadeOutEnded()
        {
            youveReachedAndLevelTexts.Fade(false, () =>
            {
                characterLevelUpVFX.SetActive(false);
            });
        }

        /// <summary>
        /// Fades out the whole panel, separately from the texts handled above.
        /// </summary>
        public void ResettingGaugeAnimationEnded()
        {
            fadeCanvasGroup.Fade(false);
        }
    }
}
