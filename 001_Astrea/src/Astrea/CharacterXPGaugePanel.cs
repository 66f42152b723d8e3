/*
 * Shows a character's level and XP on a gauge, in one of two modes picked by
 * characterSelectionScreen: a static display for the selection screen, or an animated end-of-run
 * display with XP gain and level-up effects. Initialize caches level, XP and threshold and draws
 * them, and GainXPAnimation interpolates from that cached XP toward a final value. The level-up
 * hooks change shared state in sequence: the sorting layer raised when the level-up button is
 * pressed is set back to UI only in GaugeZoomOutAnimationEnded, and UnlockablesPanelFadeOutEnded
 * is what starts the zoom-out. Level 6 is treated as the maximum, with a full gauge and no XP
 * text.
 */
using UnityEngine;
using TMPro;
using System;
using UnityEngine.UI;
using DG.Tweening;
using Rewired.Integration.DOTweenPro;
using NaughtyAttributes;
using FMODUnity;

namespace Astrea
{
    public class CharacterXPGaugePanel : MonoBehaviour
    {
        [Header("Animation")]
        [SerializeField][HideIf(nameof(characterSelectionScreen))] private float gaugeFillAnimationDuration;
        [SerializeField][HideIf(nameof(characterSelectionScreen))] private AnimationCurve gaugeFillAnimationCurve;
        [Header("Components and Assets")]
        [SerializeField] private TextMeshProUGUI characterLevelText;
        [SerializeField] private TextMeshProUGUI characterXPText;
        [SerializeField] private Image characterXPGauge;
        [SerializeField][HideIf(nameof(characterSelectionScreen))] private Image characterAvatar;
        [SerializeField][HideIf(nameof(characterSelectionScreen))] private DOTweenAnimation gaugeLevelUpDOTweenAnimation;
        [SerializeField][HideIf(nameof(characterSelectionScreen))] private DOTweenAnimation gaugeZoomOutDOTweenAnimation;
        [SerializeField][HideIf(nameof(characterSelectionScreen))] private DOTweenAnimation levelBackgroundDOTweenAnimation;
        [SerializeField][HideIf(nameof(characterSelectionScreen))] private FadeCanvasGroup levelBackgroundFadeCanvasGroup;
        [SerializeField][HideIf(nameof(characterSelectionScreen))] private FadeCanvasGroup characterAvatarRaysFadeCanvasGroup;
        [SerializeField][HideIf(nameof(characterSelectionScreen))] private LevelUpPanel levelUpPanel;
        [SerializeField][HideIf(nameof(characterSelectionScreen))] private Canvas canvas;
        [Header("Character Selection Screen")]
        [SerializeField] private bool characterSelectionScreen;
        [SerializeField][ShowIf(nameof(characterSelectionScreen))] private RectTransform characterXPGaugePanel;
        /// <summary>
        /// Added to the starting Y once in Start, so a start of -120 with an adjustment of 30 gives
        /// a max-level Y of -90.
        /// </summary>
        [SerializeField][ShowIf(nameof(characterSelectionScreen))] private float maxLevelCharacterXPGaugePanelYPositionAdjustment;
        [Header("SFX")]
        [SerializeField] private EventReference gainingXPSFX;
        [SerializeField] private EventReference levelUpGaugeSFX;
        [SerializeField] private EventReference levelUpSFX;

        private const string levelGaugeID = "LevelGauge";
        private const string maxGaugeID = "MaxGauge";

        /// <summary>
        /// Nothing here updates the cached XP or threshold after Initialize, so GainXPAnimation
        /// always starts from the initialized XP.
        /// </summary>
        private int characterLevel;
        private float characterCurrentLevelXP;
        private int nextLevelXP;

        /// <summary>
        /// Captured once in Start, so repeated Initialize calls switch between fixed positions
        /// instead of stacking the adjustment; if Initialize runs before Start, both are still 0.
        /// </summary>
        private float nonMaxLevelCharacterXPGaugePanelYPosition;
        private float maxLevelCharacterXPGaugePanelYPosition;

        private void Start()
        {
            if (characterSelectionScreen == true)
            {
                nonMaxLevelCharacterXPGaugePanelYPosition = characterXPGaugePanel.anchoredPosition.y;
                maxLevelCharacterXPGaugePanelYPosition = characterXPGaugePanel.anchoredPosition.y + maxLevelCharacterXPGaugePanelYPositionAdjustment;
            }
        }

        public void Initialize(int characterLevel, int characterCurrentLevelXP, int nextLevelXP)
        {
            this.characterLevel = characterLevel;
            this.characterCurrentLevelXP = characterCurrentLevelXP;
            this.nextLevelXP = nextLevelXP;

            SetCharacterLevelText();

            if (characterLevel == 6)
            {
                characterXPText.gameObject.SetActive(false);
                characterXPGauge.fillAmount = 1;
            }
            else
            {
                characterXPText.gameObject.SetActive(true);
                SetXPText(characterCurrentLevelXP.ToString(), nextLevelXP.ToString());
                // The float cast avoids integer division, so 40 of 100 XP fills 0.4 rather than 0.
                characterXPGauge.fillAmount = (float)characterCurrentLevelXP / nextLevelXP;
            }

            if (characterSelectionScreen == false)
            {
                characterAvatar.sprite = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.AvatarSprite;
            }
            else
            {
                characterXPGaugePanel.anchoredPosition = new Vector2(characterXPGaugePanel.anchoredPosition.x, characterLevel == 6 ? maxLevelCharacterXPGaugePanelYPosition : nonMaxLevelCharacterXPGaugePanelYPosition);
            }
        }

        /// <summary>
        /// Text and fill follow the curve value v. With 40 cached, finalXP 100 and nextLevelXP 100,
        /// fill goes from 0.4 to 1, and at v 0.5 the text shows 70/100 xp, truncated to an int. The
        /// level rises only when finalXP equals nextLevelXP exactly.
        /// </summary>
        public void GainXPAnimation(int finalXP, Action afterAnimationAction)
        {
            float startingFillAmount = (float)characterCurrentLevelXP / nextLevelXP;
            float targetFillAmount = (float)finalXP / nextLevelXP;

            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(gainingXPSFX);

            StartCoroutine(CoroutineUtility.CurveRoutine(gaugeFillAnimationDuration, gaugeFillAnimationCurve, (t, v) =>
            {
                int valueToSet = (int)(Mathf.Lerp(characterCurrentLevelXP, finalXP, v));
                SetXPText(valueToSet.ToString(), nextLevelXP.ToString());
                characterXPGauge.fillAmount = Mathf.Lerp(startingFillAmount, targetFillAmount, v);
            },
            () =>
            {
                // The callback runs before the level bump, so any code it triggers still sees the
                // old level text.
                afterAnimationAction?.Invoke();

                if (finalXP == nextLevelXP)
                {
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(levelUpGaugeSFX);
                    characterLevel++;
                    SetCharacterLevelText();
                    levelBackgroundDOTweenAnimation.DORewind();
                    levelBackgroundDOTweenAnimation.DOPlay();
                }
            }, false));
        }

        private void SetCharacterLevelText()
        {
            string characterLevelTextString = "";
            if (characterLevel == 6)
            {
                characterLevelTextString = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(maxGaugeID);
            }
            else
            {
                // The level number is inserted into the localized pattern with string.Format.
                characterLevelTextString = string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(levelGaugeID), characterLevel);
            }
            characterLevelText.SetText(characterLevelTextString);
        }

        public void LevelUpButtonPressedPlayGaugeZoomAnimation()
        {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(levelUpSFX);

            // Keeps the canvas on this layer for the whole zoom sequence, until
            // GaugeZoomOutAnimationEnded sets it back.
            canvas.sortingLayerName = "DicePreview-LoseVictoryPanel";

            gaugeLevelUpDOTweenAnimation.DORewind();
            gaugeLevelUpDOTweenAnimation.DOPlay();

            StartCoroutine(characterXPText.FadeSprite(0, 0.3f));

            levelUpPanel.gameObject.SetActive(true);
        }

        public void GaugeZoomAnimationEnded()
        {
            levelBackgroundFadeCanvasGroup.Fade(false);
            characterAvatarRaysFadeCanvasGroup.Fade(false);
        }

        /// <summary>
        /// Re-reads the level text so the raised level shows as the background and rays fade back
        /// in. Only after the rays fade completes, and below max, is the gauge drained from 1 to 0;
        /// then levelUpPanel is told and the zoom-out plays. At max level, the gauge stays full and
        /// the drain is skipped.
        /// </summary>
        public void UnlockablesPanelFadeOutEnded()
        {
            SetCharacterLevelText();
            levelBackgroundFadeCanvasGroup.Fade(true);
            characterAvatarRaysFadeCanvasGroup.Fade(true, () =>
            {
                if (characterLevel != 6)
                {
                    StartCoroutine(CoroutineUtility.CurveRoutine(gaugeFillAnimationDuration, gaugeFillAnimationCurve, (t, v) =>
                    {
                        // Starts from 1 because a level-up gain ends with the fill at nextLevelXP
                        // / nextLevelXP.
                        characterXPGauge.fillAmount = Mathf.Lerp(1, 0, v);
                    }, () =>
                    {
                        levelUpPanel.ResettingGaugeAnimationEnded();
                        gaugeZoomOutDOTweenAnimation.DORewind();
                        gaugeZoomOutDOTweenAnimation.DOPlay();
                    }, false));
                }
                else
                {
                    levelUpPanel.ResettingGaugeAnimationEnded();
                    gaugeZoomOutDOTweenAnimation.DORewind();
                    gaugeZoomOutDOTweenAnimation.DOPlay();
                }
            });
        }

        public void GaugeZoomOutAnimationEnded()
        {
            canvas.sortingLayerName = "UI";
            if (characterLevel < 6)
            {
                // nextLevelXP is still the value passed to Initialize, so the reset text shows 0
                // over the old threshold.
                SetXPText("0", nextLevelXP.ToString());
                StartCoroutine(characterXPText.FadeSprite(1, 0.4f));
            }
        }

        private void SetXPText(string currentXP, string nextLevelXP)
        {
            // For example, "70/100 xp".
            characterXPText.SetText(currentXP + "/" + nextLevelXP + " xp");
        }
    }
}
