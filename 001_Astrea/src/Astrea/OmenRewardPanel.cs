/*
 * Shows the telescope screen for choosing an omen. It returns the game to the end-of-battle state
 * on confirm, on skip, or when a roll comes back empty. OnOmenRewardsGenerated handles every roll:
 * the first lays out one or three slots, star or black hole visuals and the buttons, while a
 * shuffle roll only refills the slots. ShuffleOmenButtonPressed calls OmenReward.GetReward again,
 * once per visit. EndRewardState resets the per-visit flags and the reward's shuffle memory. The
 * canvas fades in at once and deactivates only after fading out.
 */
using System.Collections.Generic;
using DG.Tweening;
using FMODUnity;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class OmenRewardPanel : MonoBehaviour
    {
        private const string ChooseStarBlessingID      = "ChooseStarBlessing";
        private const string ChooseBlackHoleBlessingID = "ChooseBlackHoleBlessing";
        
        [Header("Events")]
        [SerializeField] private VoidEvent OnInitializedOmenRewardPanel;
        [SerializeField] private VoidEvent OnEndedOmenRewardPanel;

        [Header("Multiverse Cube Omen")]
        [SerializeField] private MapHandler mapHandler;
        [SerializeField] private GameObject shuffleButton;
        [SerializeField] private BoolReference shuffleOmenActiveBoolReference;

        [Header("Constellations")]
        [SerializeField] private Image[] threeConstellations;
        [SerializeField] private Image   oneConstelation;

        [Header("Star Blessing")]
        [SerializeField] private Sprite[]     constellationSprites;
        [SerializeField] private GameObject   telescopeStarIcons;
        [SerializeField] private EventReference telescopeUIAnimationSFX;
        
        [Header("Black Hole")]
        [SerializeField] private OmenTier      bossOmenTier;
        [SerializeField] private Sprite[]      blackHoleSprites;
        [SerializeField] private Color         twistedNebulaColorBlackHole;
        [SerializeField] private GameObject    telescopeBlackHoleIcons;
        [SerializeField] private EventReference telescopeBlackHoleUIAnimationSFX;

        [Header("Components")]
        [SerializeField] private FadeCanvasGroup    shadowUpperRewardFadeCanvasGroup;
        [SerializeField] private FadeCanvasGroup    fadeCanvasGroup;
        [SerializeField] private OmenRewardInstance[] threeOmenRewardInstances;
        [SerializeField] private OmenRewardInstance oneOmenRewardInstance;
        [SerializeField] private GameObject         omenRewardPanel;
        [SerializeField] private ZoomableInstance   confirmButtonZoomableInstance;
        [SerializeField] private Button             confirmButton;
        [SerializeField] private GameObject         confirmShuffleRewardButtons;
        [SerializeField] private GameObject         skipRewardButtons;
        [SerializeField] private GameObject[]       threeOmenRewardGameObjects;
        /// <summary>
        /// True when the first roll had exactly three omens; it stays fixed through shuffles.
        /// </summary>
        private bool                                isThreeOmensOptions;
        [SerializeField] private GameObject[]       oneOmenRewardGameObjects;
        [SerializeField] private Image              twistedNebulaImage;
        [SerializeField] private TextMeshProUGUI    chooseABlessingText;
        [SerializeField] private Image              telescopeReticula;

        [Header("Discovered Blessings")]
        [SerializeField] private OmensListsList omensListsList;

        [Header("Disable Reward Animation")]
        [SerializeField] private DOTweenAnimation[] threeOmensDoTweenAnimations;
        [SerializeField] private DOTweenAnimation[] oneOmenDoTweenAnimations;
        [SerializeField] private DOTweenAnimation[] twistedNebulaDoTweenAnimations;
        
        [Header("Debug")]
        [SerializeField] private bool debug;
        [SerializeField] private OmenData[] debugOmenDatas;

        /// <summary>
        /// Read from the end-of-battle state on each first roll; used later to shuffle and to clear
        /// the reward's shuffle memory.
        /// </summary>
        [SerializeField] private OmenReward currentOmenReward;
        /// <summary>
        /// Set by the shuffle button and cleared by EndRewardState. While it is set, incoming rolls
        /// skip the layout and the button stays hidden.
        /// </summary>
        private                  bool       shuffleButtonUsed;
        /// <summary>
        /// Set through OnNonSkippableOmen and read by TelescopeAnimationEnded to keep skip hidden;
        /// cleared by EndRewardState.
        /// </summary>
        private                  bool       nonSkippableOmen;
        
        public GameObject         ShuffleButton => shuffleButton;
        public OmenRewardInstance[] ThreeOmenRewardInstances => threeOmenRewardInstances;
        public OmenRewardInstance   OneOmenRewardInstance => oneOmenRewardInstance;
        public ZoomableInstance   ConfirmButtonZoomableInstance => confirmButtonZoomableInstance;
        public GameObject         SkipRewardButtons => skipRewardButtons;
        public bool               IsThreeOmensOptions => isThreeOmensOptions;

        /// <summary>
        /// Shuffle is offered once per visit and only while the shared bool is true.
        /// </summary>
        public bool IsShuffleButtonActive()
        {
            return !shuffleButtonUsed && shuffleOmenActiveBoolReference.Value;
        }
        
        public void OnOmenRewardsGenerated(List<OmenData> omenDatas)
        {
                
            // An empty roll enters the reward state and then ends it as if skipped.
            if (omenDatas.Count == 0)
            {
                ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();
                OnSkipOmenRewardButtonPressed();
                return;
            }
            
            OnInitializedOmenRewardPanel.Raise();
            shadowUpperRewardFadeCanvasGroup.CanvasGroup.alpha = 1;
            // Debug replaces the roll with the serialized omens before they are marked discovered
            // and shown.
            if (debug)
            {
                omenDatas = debugOmenDatas.DuplicateAsList();
            }
            omensListsList.BlessingsDiscovered(omenDatas);
            SetupOmenRewardInstances(omenDatas);
            // A shuffle roll stops here: the slots are refilled, but the layout, telescope and
            // buttons stay as the first roll set them.
            if (!shuffleButtonUsed)
            {
                currentOmenReward = ReferenceSingleton<GameStateManager>.Instance.EndOfBattleState.CurrentReward as OmenReward;
                // Star visuals are used unless the first omen is of the boss tier. The three-slot
                // layout needs exactly three omens, so a two-omen roll uses the single slot.
                bool isStarBlessing = omenDatas.First().OmenTier != bossOmenTier;
                isThreeOmensOptions = omenDatas.Count == 3;
                SetupButtons();
                SetupTelescope(isThreeOmensOptions, isStarBlessing);
                ToggleOmenRewardCanvas(true);

                ReferenceSingleton<GameStateManager>.Instance.SetPlayerRewardStateState();

                if (!ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
                {
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(isStarBlessing ? telescopeUIAnimationSFX : telescopeBlackHoleUIAnimationSFX);
                }
            }
        }

        private void SetupButtons()
        {
            // Both branches hide the confirm/shuffle and skip buttons until
            // TelescopeAnimationEnded runs. Only with animations disabled does this panel schedule
            // that call itself, three frames later.
            skipRewardButtons.GetComponent<Button>().interactable = true;
            CheckIfShuffleOmenActive();
            
            if (ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
            {
                confirmShuffleRewardButtons.SetActive(false);
                skipRewardButtons.SetActive(false);
                InvokeAlternatives.InvokeAfterMultipleFrames(this, 3, () => TelescopeAnimationEnded());
            }
            else
            {
                confirmShuffleRewardButtons.SetActive(false);
                skipRewardButtons.SetActive(false);
            }
        }

        private void CheckIfShuffleOmenActive()
        {
            // Once used, the shuffle button stays hidden until EndRewardState clears
            // shuffleButtonUsed.
            if (!shuffleButtonUsed)
            {
                shuffleButton.SetActive(shuffleOmenActiveBoolReference.Value);
            }
        }

        private void SetupTelescope(bool threeChants, bool starBlessing)
        {
            telescopeBlackHoleIcons.SetActive(!starBlessing);
            telescopeStarIcons.SetActive(starBlessing);
            twistedNebulaImage.color          = starBlessing ? Color.white : twistedNebulaColorBlackHole;
            string localizedTitleID = starBlessing ? ChooseStarBlessingID : ChooseBlackHoleBlessingID;
            string localizedString = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(localizedTitleID);
            chooseABlessingText.text          = localizedString;
            // Sets the reticle material's _ColorBlend to 0 for star and 1 for black hole.
            telescopeReticula.material.SetFloat("_ColorBlend", starBlessing ? 0 : 1);
            
            for (int i = 0; i < threeOmenRewardGameObjects.Length; i++)
            {
                threeOmenRewardGameObjects[i].SetActive(threeChants);
            }

            for (int i = 0; i < oneOmenRewardGameObjects.Length; i++)
            {
                oneOmenRewardGameObjects[i].SetActive(!threeChants);
            }
            
            SetupConstellationSprites(threeChants, starBlessing);
            
            // With animations disabled, the nebula is placed at z rotation 360 and the
            // constellations are dimmed to 0.15. Otherwise the constellations are fully opaque,
            // the nebula starts at 185, and the tweens for the active layout restart.
            if (ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
            {
                twistedNebulaImage.rectTransform.localEulerAngles = Vector3.back * -360;
                SetConstelationAlphas(threeChants, 0.15f);
            }
            else
            {
                SetConstelationAlphas(threeChants, 1);
                twistedNebulaImage.rectTransform.localEulerAngles = Vector3.back * -185;
                twistedNebulaDoTweenAnimations.InteractThroughItems(item => item.DORestart());
                if (threeChants)
                {
                    threeOmensDoTweenAnimations.InteractThroughItems(item => item.DORestart());
                }
                else
                {
                    oneOmenDoTweenAnimations.InteractThroughItems(item => item.DORestart());
                }
            }
        }

        private void SetConstelationAlphas(bool threeChants, float alpha)
        {
            if (threeChants)
            {
                threeConstellations.InteractThroughItems(item => item.SetAlpha(alpha));
            }
            else
            {
                oneConstelation.SetAlpha(alpha);
            }
        }

        private void SetupConstellationSprites(bool threeChants, bool starBlessing)
        {
            // Each visible constellation gets a sprite drawn at random by PopRandom from a list
            // built from the star or black hole array.
            List<Sprite> spritesToSet = starBlessing ? constellationSprites.DuplicateAsList() : blackHoleSprites.DuplicateAsList();
            if (threeChants)
            {
                for (int i = 0; i < threeConstellations.Length; i++)
                {
                    threeConstellations[i].sprite = spritesToSet.PopRandom();
                }
            }
            else
            {
                oneConstelation.sprite = spritesToSet.PopRandom();
            }
        }

        private void SetupOmenRewardInstances(List<OmenData> omenDatas)
        {
            // Exactly three omens fill the three slots by index. Any other count shows only
            // omenDatas[0] in the single slot, so a two-omen list shows just its first omen.
            if (omenDatas.Count == 3)
            {
                for (int i = 0; i < threeOmenRewardInstances.Length; i++)
                {
                    threeOmenRewardInstances[i].Initialize(omenDatas[i]);
                }
            }
            else
            {
                oneOmenRewardInstance.Initialize(omenDatas[0]);
            }
        }

        public void OnSkipOmenRewardButtonPressed()
        {
            Debug.Log("-----------------OMEN REWARD PANEL OnSkipRewardButtonPressed-----------------");
            EndRewardState(true);
        }

        public void OnOmenRewardChosen()
        {
            EndRewardState(false);
        }

        public void OnNonSkippableOmen()
        {
            nonSkippableOmen = true;
        }

        /// <summary>
        /// Shows confirm/shuffle, shows skip unless the omen is non-skippable, then gives joystick
        /// input to this panel.
        /// </summary>
        public void TelescopeAnimationEnded()
        {
            confirmShuffleRewardButtons.SetActive(true);
            if (!nonSkippableOmen)
            {
                skipRewardButtons.SetActive(true);
            }
            ReferenceSingleton<InputManager>.Instance.InitializeBlessingRewardJoystickInput(this);
        }

        /// <summary>
        /// Calls GetReward while JustShuffledOmenData still holds the shown omens, so OmenReward
        /// rolls at once without reseeding and excludes them. The incoming roll then takes the
        /// shuffle path in OnOmenRewardsGenerated.
        /// </summary>
        public void ShuffleOmenButtonPressed()
        {
            shuffleButtonUsed = true;
            shuffleButton.SetActive(false);
            confirmButton.interactable = false;
            currentOmenReward.GetReward();
        }

        /// <summary>
        /// Opening activates the panel together with the fade; closing deactivates it only in the
        /// fade's completion callback.
        /// </summary>
        private void ToggleOmenRewardCanvas(bool toggle)
        {
            if (toggle)
            {
                fadeCanvasGroup.Fade(toggle, fadeDurationOverride: -1);
                omenRewardPanel.SetActive(toggle);
            }
            else
            {
                fadeCanvasGroup.Fade(toggle, ()=>
                                                 {
                                                     omenRewardPanel.SetActive(toggle);
                                                 }, -1);
            }
        }

        /// <summary>
        /// Clearing the reward's shuffle memory makes the next first roll reseed. With animations,
        /// the canvas fades and the state switch waits 1 s, or 2.5 s when VFX are enabled and an
        /// omen was chosen rather than skipped.
        /// </summary>
        private void EndRewardState(bool skip)
        {
            OnEndedOmenRewardPanel.Raise();
            currentOmenReward.JustShuffledOmenData.Clear();
            confirmButton.interactable = false;
            shuffleButtonUsed = false;
            nonSkippableOmen  = false;
            if (!ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
            {
                ToggleOmenRewardCanvas(toggle: false);
                float delay = 1;
                if (ReferenceSingleton<VFXHandler>.Instance.IsVFXEnabled() && !skip)
                {
                    delay = 2.5f;
                }
                InvokeAlternatives.Invoke(this, delay, () => ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse());
            }
            else
            {
                // Without animations, the canvas stays open only when the current reward's
                // previous and next rewards are both set and are the same. The state switch then
                // happens immediately.
                if (mapHandler.CurrentReward.GetPreviousReward() && mapHandler.CurrentReward.GetNextReward())
                {
                    if (mapHandler.CurrentReward.GetPreviousReward() != mapHandler.CurrentReward.GetNextReward())
                    {
                        ToggleOmenRewardCanvas(false);
                    }
                }
                else
                {
                    ToggleOmenRewardCanvas(false);
                }
                ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
            }
        }
    }
}
