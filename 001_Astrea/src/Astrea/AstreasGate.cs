/*
 * Runs the gate screen at the end of a run. Start schedules the gate sound, lets each character
 * icon and the blocked Orion slot run their own delayed animations, then picks a branch from run
 * and progression data: open-gate button, pending Orion unlock, immediate continue button, or
 * ambience only. Later calls arrive as button handlers and animation-end callbacks. Each of these
 * either shows a button, swaps music, or fades to and from the Orion cutscene. currentButton and
 * the ambience event instance are shared across these methods.
 * InputManager.InitializeAstreasGate(this) is called each time currentButton changes.
 */
using TMPro;
using GalreNia.Events;
using UnityEngine;
using GalreNia;
using DG.Tweening;
using FMODUnity;
using NaughtyAttributes;
using UnityEngine.UI;

namespace Astrea
{
    public class AstreasGate : MonoBehaviour
    {
        [Header("Astreas Gate")]
        [SerializeField] private EventReference ambienceSFX;
        [SerializeField] private EventReference gateMovingSFX;
        [SerializeField] private float delayToPlayGateMovingSFX;

        [Header("Character Icons")]
        [SerializeField] private AstreasGateCharacterIcon[] astreasGateCharacterIcons;
        [SerializeField] private float delayToTurnCharacterIconOn;
        [SerializeField] private EventReference turnOnSymbolSFX;

        [Header("Blocked Orion Slot")]
        [SerializeField, HideIf(nameof(announcementTrailer))] private BlockedOrionSlot blockedOrionSlot;
        [SerializeField, HideIf(nameof(announcementTrailer))] private float delayToBlockedOrionSlotUnlockingAnimation;

        [Header("Opening Gate")]
        [SerializeField] private GameObject openGateButtonGameObject;
        [SerializeField] private DOTweenAnimation openGateRuneCharacterIconsDoTweenAnimation;
        [SerializeField] private EventReference openingGateSFX;
        [SerializeField] private float delayToPlayOpenGateSFX = .2f;

        [Header("Orion Unlock Cutscene")]
        [SerializeField] private GameObject orionUnlockCutscenePrefab;
        [SerializeField] private float timeToFadeOutToOrionUnlockCutscene;

        [Header("Final Victory Panel Spawn")]
        [SerializeField] private GameStates.EndOfBattleState endOfBattleState;
        [SerializeField] private BoolEvent OnToggleUpperHUDFade;

        [Header("Components and Assets")]
        [SerializeField] private GameObject continueButtonGameObject;
        [SerializeField] private PlayerProgressionData playerProgressionData;
        [SerializeField] private FadeCanvasGroup transitionFadeCanvasGroup;

        [Header("Heart Gate Achievement")]
        [SerializeField] private AchievementData heartGateAchievementData;

        [Header("Character Clan Icon")]
        [SerializeField] private VoidEvent OnUpdateCharacterIconAstreaHeartReached;

        [Header("Announcement Trailer")]
        [SerializeField] private bool announcementTrailer;

        /// <summary>
        /// Set only by Start's Orion branch. It keeps CharacterIconTurningOnAnimationEnded from
        /// showing the continue button, and makes ContinueButtonPressed switch to victory music.
        /// </summary>
        private bool orionUnlockedAnimation;
        /// <summary>
        /// Kept so the unlockables continue handler can destroy the cutscene instantiated by
        /// StartOrionUnlockedAnimation.
        /// </summary>
        private GameObject orionUnlockCutsceneGameObject;

        /// <summary>
        /// Holds whichever of the open-gate or continue button was last activated. It is assigned
        /// before each InputManager.InitializeAstreasGate call, which receives this gate and its
        /// CurrentButton.
        /// </summary>
        private GameObject currentButton;
        public GameObject CurrentButton => currentButton;

        /// <summary>
        /// Passed by ref to SFXHandler, so the instance started here can later be stopped by
        /// StartOrionUnlockedAnimation and EnterAstreasHeart.
        /// </summary>
        private FMOD.Studio.EventInstance ambienceSFXEventInstance;

        #region UnityButtonMethods

        /// <summary>
        /// Fades to opaque and waits timeToFadeOutToOrionUnlockCutscene. While the screen is
        /// covered it restarts ambience, shows the continue button, registers it with input and
        /// destroys the cutscene, then fades back in.
        /// </summary>
        public void OnOrionUnlockCutsceneUnlockablesPanelContinueButtonPressed()
        {
            transitionFadeCanvasGroup.Fade(true, delegate ()
            {
                InvokeAlternatives.Invoke(this, timeToFadeOutToOrionUnlockCutscene, delegate ()
                {
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFXWithEventInstanceReference(ref ambienceSFXEventInstance, ambienceSFX);
                    continueButtonGameObject.SetActive(true);
                    currentButton = continueButtonGameObject;
                    ReferenceSingleton<InputManager>.Instance.InitializeAstreasGate(this);
                    Destroy(orionUnlockCutsceneGameObject);

                    // The fade-in waits three frames after the swap above, so the destroyed
                    // cutscene and newly active button change under cover of the opaque canvas.
                    InvokeAlternatives.InvokeAfterMultipleFrames(this, 3, delegate ()
                    {
                        transitionFadeCanvasGroup.Fade(false, null);
                    });
                });
            });
        }

        #endregion

        private void Start()
        {
            //play gate sfx
            InvokeAlternatives.Invoke(this, delayToPlayGateMovingSFX, () => ReferenceSingleton<SFXHandler>.Instance.PlaySFX(gateMovingSFX));

            // Each icon decides for itself whether to light at once, animate as the current
            // character, or stay as it is.
            for (int i = 0; i < astreasGateCharacterIcons.Length; i++)
            {
                astreasGateCharacterIcons[i].Initialize(delayToTurnCharacterIconOn, turnOnSymbolSFX);
            }

            // In trailer mode the slot is hidden in the inspector and never initialized.
            if (!announcementTrailer)
            {
                blockedOrionSlot.Initialize(delayToBlockedOrionSlotUnlockingAnimation);
            }
            
            // Branch order matters. A run with the heart enabled wins over the Orion unlock check,
            // which in turn wins over the current character's earlier progress.
            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreasHeartEnabled)
            {
                StopCurrentBGMAndPlayGateAmbience();
                openGateButtonGameObject.SetActive(true);

                currentButton = openGateButtonGameObject;
                ReferenceSingleton<InputManager>.Instance.InitializeAstreasGate(this);
            }
            //play orion unlocked animation
            else if (playerProgressionData.AllCharactersButOrionAndCurrentCharacterReachedAstreaHeart() && !playerProgressionData.IsOrionUnlocked)
            {
                StopCurrentBGMAndPlayGateAmbience();

                orionUnlockedAnimation = true;
            }
            else if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression.AstreaHeartReached)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFXWithEventInstanceReference(ref ambienceSFXEventInstance, ambienceSFX);
                continueButtonGameObject.SetActive(true);

                currentButton = continueButtonGameObject;
                ReferenceSingleton<InputManager>.Instance.InitializeAstreasGate(this);
            }
            else if (!ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression.AstreaHeartReached)
            {
                ReferenceSingleton<SFXHandler>.Instance.PlaySFXWithEventInstanceReference(ref ambienceSFXEventInstance, ambienceSFX);
            }
        }

        /// <summary>
        /// Used by branches where the gate ambience replaces the current background music rather
        /// than playing over it.
        /// </summary>
        private void StopCurrentBGMAndPlayGateAmbience()
        {
            BackgroundMusic.instance.OnStopCurrentBGM();
            ReferenceSingleton<SFXHandler>.Instance.PlaySFXWithEventInstanceReference(ref ambienceSFXEventInstance, ambienceSFX);
        }

        /// <summary>
        /// The opening sound is delayed by delayToPlayOpenGateSFX (0.2 s by default), while the
        /// achievement unlock and the rune tween start immediately.
        /// </summary>
        public void OpenGateButtonPressed()
        {
            InvokeAlternatives.Invoke(this, delayToPlayOpenGateSFX, () => ReferenceSingleton<SFXHandler>.Instance.PlaySFX(openingGateSFX));

            heartGateAchievementData.Unlock();

            openGateRuneCharacterIconsDoTweenAnimation.DOPlay();
        }

        /// <summary>
        /// In the Orion unlock case the continue button is deferred to OrionUnlockedAnimationEnded.
        /// The event and the current character's champion achievement are handled in every case.
        /// </summary>
        public void CharacterIconTurningOnAnimationEnded()
        {
            if(!orionUnlockedAnimation)
            {
                continueButtonGameObject.SetActive(true);

                currentButton = continueButtonGameObject;
                ReferenceSingleton<InputManager>.Instance.InitializeAstreasGate(this);
            }

            OnUpdateCharacterIconAstreaHeartReached.Raise();

            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterAchievement.ChampionAchievementData.Unlock();
        }

        /// <summary>
        /// The slot is destroyed before the fade, and the fade canvas object is activated first so
        /// the fade can run. The cutscene is instantiated only once the screen is opaque.
        /// </summary>
        public void StartOrionUnlockedAnimation()
        {
            Destroy(blockedOrionSlot.gameObject);

            transitionFadeCanvasGroup.gameObject.SetActive(true);

            transitionFadeCanvasGroup.Fade(true, delegate ()
            {
                InvokeAlternatives.Invoke(this, timeToFadeOutToOrionUnlockCutscene, delegate ()
                {
                    // Gate ambience is stopped and map music started for the duration of the
                    // cutscene.
                    ReferenceSingleton<SFXHandler>.Instance.StopSFX(ref ambienceSFXEventInstance);
                    BackgroundMusic.instance.OnPlayMapBGM();
                    orionUnlockCutsceneGameObject = Instantiate(orionUnlockCutscenePrefab);

                    InvokeAlternatives.InvokeAfterMultipleFrames(this, 3, delegate ()
                    {
                        transitionFadeCanvasGroup.Fade(false, null);
                    });
                });
            });
        }

        /// <summary>
        /// Mirrors Start's continue branch but stops the cutscene's music first, since
        /// StartOrionUnlockedAnimation switched to map music.
        /// </summary>
        public void OrionUnlockedAnimationEnded()
        {
            BackgroundMusic.instance.OnStopCurrentBGM();
            ReferenceSingleton<SFXHandler>.Instance.PlaySFXWithEventInstanceReference(ref ambienceSFXEventInstance, ambienceSFX);
            continueButtonGameObject.SetActive(true);

            currentButton = continueButtonGameObject;
            ReferenceSingleton<InputManager>.Instance.InitializeAstreasGate(this);
        }

        /// <summary>
        /// Victory music is started only on the Orion unlock path; the final victory coroutine and
        /// HUD fade run on every path.
        /// </summary>
        public void ContinueButtonPressed()
        {
            if(orionUnlockedAnimation)
            {
                BackgroundMusic.instance.OnPlayerVictory();
            }
            endOfBattleState.RunPlayerFinalVictoryCoroutine(true);
            OnToggleUpperHUDFade.Raise(true);
        }

        public void EnterAstreasHeart()
        {
            // Ambience is stopped even in trailer mode, which then returns before any state
            // change.
            ReferenceSingleton<SFXHandler>.Instance.StopSFX(ref ambienceSFXEventInstance);

            if (announcementTrailer)
            {
                return;
            }

            // The callback destroys this gate object once the end-of-battle state has entered the
            // heart.
            endOfBattleState.EnterAstreasHeart(delegate ()
            {
                OnToggleUpperHUDFade.Raise(true);
                Destroy(gameObject);
            });
        }
    }
}
