/*
 * Runs the cutscene shown after Astrea is purified. It has two stages: a dialogue cutscene, then a
 * final cutscene that ends either in credits or in a direct return to the victory panel.
 * Initialize fades the screen, stores VFX and companions, hides the battle HUD and units, and
 * starts the dialogue. Skipping or finishing the dialogue leads to
 * EndDialogueCutsceneGoToFinalCutscene, and the finalCutsceneStarted flag decides which skip glyph
 * Update drives. Both ways out of the final cutscene end in
 * AfterFadeCanvasGroupInOnFinalCutsceneAction, which restores what ToggleGameObjects(false) hid;
 * ToggleGameObjects needs Initialize to have run first, because its canvas references are filled
 * only there.
 */
using DG.Tweening;
using FMODUnity;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    public class AstreaPurifiedCutsceneHandler : MonoBehaviour
    {
        [Header("Astrea Dialogue Cutscene")]
        [SerializeField] private GameObject cutsceneCharacters;
        /// <summary>
        /// characters, playerSkeletonPrefabCutscenes and unitDialogues are read by the same index
        /// in Initialize, so the two prefab arrays need at least as many entries as characters.
        /// </summary>
        [SerializeField] private Character[] characters;
        [SerializeField] private PlayerSkeletonPrefabCutscene[] playerSkeletonPrefabCutscenes;
        [SerializeField] private UnitDialogue[] unitDialogues;
        [SerializeField] private DialogueHandler dialogueHandler;
        [SerializeField] private GameObject dialogueInputCanvasGameObject;
        [SerializeField] private CurrentCompanions currentCompanions;

        [Header("Transition")]
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;

        [Header("Events")]
        [SerializeField] private VoidEvent OnChangeToAstreaPurifiedCutsceneScenario;
        [SerializeField] private VoidEvent OnChangeToAstreaPurifiedScenario;
        [SerializeField] private VoidEvent OnPlayTitleScreenBGMAstreaPurifiedCutscene;

        [Header("Final Cutscene")]
        [SerializeField] private GameObject finalCutscene;
        [SerializeField] private GameObject skipCutsceneButtonCanvasGameObject;
        [SerializeField] private GameObject scene7;
        [SerializeField] private SpriteRendererDoTweenAnimation skyBackgroundScene7;
        [SerializeField] private GameObject scene8;
        [SerializeField] private SpriteRendererDoTweenAnimation backgroundPurpleScene8;
        [SerializeField] private GameObject[] gameObjectToTurnOffOnSkipButtonPressed;
        [SerializeField] private GameObject part2GameObject;
        [SerializeField] private EventReference finalCutsceneSFX;

        [Header("Credits")]
        [SerializeField] private GameObject creditsCanvasPrefab;
        [SerializeField] private GameObject astreaLogoFinal;

        [SerializeField] private SaveSystem saveSystem;
        [SerializeField] private CameraReference dicePreviewCameraReference;

        [Header("Character Clan Icon")]
        [SerializeField] private VoidEvent OnUpdateCharacterIconAstreaDefeated;

        [Header("Skip Buttons")]
        [SerializeField] private SkipButtonJoystickKeyboardGlyph skipButtonJoystickKeyboardGlyphFirst;
        [SerializeField] private SkipButtonJoystickKeyboardGlyph skipButtonJoystickKeyboardGlyphSecond;

        /// <summary>
        /// Set by Initialize, hidden while the cutscene plays, and shown again (with
        /// FinalCutsceneEnded called on it) by the closing step.
        /// </summary>
        private PlayerLoseVictoryPanel playerLoseVictoryPanel;

        /// <summary>
        /// These are looked up by name inside Initialize's fade callback and stay null until then;
        /// ToggleGameObjects uses them all except the Orion circle without a null check.
        /// </summary>
        private GameObject upperHUDCanvasGameObject;
        private GameObject omenCanvasGameObject;
        private GameObject diceTrayCanvasGameObject;
        private GameObject playerCorruptionMeterCanvasGameObject;
        private GameObject playerCanvasGameObject;
        private GameObject orionRunicCircleGameObject;

        /// <summary>
        /// Set to true once the final cutscene is on screen; from then on Update routes input to
        /// the second skip glyph and the second skip action.
        /// </summary>
        private bool finalCutsceneStarted;
        private bool finalCutsceneEnded;
        /// <summary>
        /// Set by the skip path so that a late Scene7AnimationEnded callback does not turn scene 8
        /// on again.
        /// </summary>
        private bool skipCutsceneButtonPressed;

        /// <summary>
        /// Non-null only when credits were created on the first Astrea defeat; the skip path
        /// destroys it.
        /// </summary>
        private GameObject creditsCanvasGameObject;

        /// <summary>
        /// Kept as a field and passed by ref so the skip path can stop the sound that
        /// EndDialogueCutsceneGoToFinalCutscene started.
        /// </summary>
        private FMOD.Studio.EventInstance finalCutsceneSFXEventInstance;

        private void Update()
        {
            // Skip input is polled here only while a joystick is in use and the game is not
            // paused.
            if (!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed || ReferenceSingleton<InputManager>.Instance.IsPaused)
            {
                return;
            }

            // Press and release go to the glyph for the current stage, and that glyph's
            // IsSkipConfirmed decides when the skip counts.
            if (ReferenceSingleton<InputManager>.Instance.GetCancelButtonDown())
            {
                if (finalCutsceneStarted)
                {
                    skipButtonJoystickKeyboardGlyphSecond.PressedDownSkipButton();
                }
                else
                {
                    skipButtonJoystickKeyboardGlyphFirst.PressedDownSkipButton();
                }
            }
            else if (ReferenceSingleton<InputManager>.Instance.GetCancelButtonUp())
            {
                if (finalCutsceneStarted)
                {
                    skipButtonJoystickKeyboardGlyphSecond.PressedUpSkipButton();
                }
                else
                {
                    skipButtonJoystickKeyboardGlyphFirst.PressedUpSkipButton();
                }
            }

            if (finalCutsceneStarted)
            {
                if (skipButtonJoystickKeyboardGlyphSecond.IsSkipConfirmed())
                {
                    // The glyph is reset before skipping so its confirmed state cannot trigger the
                    // skip again on a later frame.
                    skipButtonJoystickKeyboardGlyphSecond.Reset();
                    SkipFinalCutsceneButtonPressed();
                }
            }
            else
            {
                if (skipButtonJoystickKeyboardGlyphFirst.IsSkipConfirmed())
                {
                    skipButtonJoystickKeyboardGlyphFirst.Reset();
                    SkipButtonPressed();
                }
            }
        }

        public void Initialize(PlayerLoseVictoryPanel playerLoseVictoryPanel)
        {
            this.playerLoseVictoryPanel = playerLoseVictoryPanel;

            // All setup runs in the fade-in callback, so the HUD and unit swap happens while the
            // screen is covered.
            fadeCanvasGroup.Fade(true, () =>
            {
                ReferenceSingleton<VFXHandler>.Instance.StoreAllVFX();

                currentCompanions.StoreAllCompanions();

                OnPlayTitleScreenBGMAstreaPurifiedCutscene.Raise();

                dialogueInputCanvasGameObject.SetActive(true);
                this.playerLoseVictoryPanel.gameObject.SetActive(false);

                // Each cutscene skeleton and dialogue unit is paired with the character at the
                // same index.
                for (int i = 0; i < characters.Length; i++)
                {
                    playerSkeletonPrefabCutscenes[i].Initialize(characters[i]);
                    unitDialogues[i].Initialize(characters[i]);
                }

                upperHUDCanvasGameObject = GameObject.Find("UpperHUDCanvas");
                omenCanvasGameObject = GameObject.Find("OmensCanvas");
                diceTrayCanvasGameObject = GameObject.Find("DiceTrayCanvas");
                playerCorruptionMeterCanvasGameObject = GameObject.Find("PlayerCorruptionMeterCanvas");
                playerCanvasGameObject = GameObject.Find("PlayerCanvas");
                // GameObject.Find returns only active objects; the runic circle may not exist,
                // which is why ToggleGameObjects null-checks it.
                orionRunicCircleGameObject = GameObject.Find("OrionRunicCircle(Clone)");

                ToggleGameObjects(false);

                // After 0.5 s this component and the dialogue handler are enabled, and the first
                // line plays only once the fade-out completes.
                InvokeAlternatives.Invoke(this, 0.5f, () =>
                {
                    enabled = true;
                    dialogueHandler.enabled = true;

                    fadeCanvasGroup.Fade(false, () =>
                    {
                        dialogueHandler.UnlockAndPlayNextDialogue();
                    });
                });
            });
        }

        /// <summary>
        /// true restores the battle scene and false hides it; cutsceneCharacters always takes the
        /// opposite state, and the matching scenario event is raised last.
        /// </summary>
        public void ToggleGameObjects(bool value)
        {
            cutsceneCharacters.gameObject.SetActive(!value);
            upperHUDCanvasGameObject.SetActive(value);
            omenCanvasGameObject.SetActive(value);
            diceTrayCanvasGameObject.SetActive(value);
            playerCorruptionMeterCanvasGameObject.SetActive(value);
            playerCanvasGameObject.SetActive(value);
            ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<SpriteControl>().SkeletonTransform.gameObject.SetActive(value);

            if (orionRunicCircleGameObject != null)
            {
                orionRunicCircleGameObject.SetActive(value);
            }

            // Each companion's skeleton and the companion object itself are toggled together.
            for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
            {
                currentCompanions.ActiveCompanions[i].GetComponent<SpriteControl>().SkeletonTransform.gameObject.SetActive(value);
                currentCompanions.ActiveCompanions[i].SetActive(value);
            }

            if (value)
            {
                OnChangeToAstreaPurifiedScenario.Raise();
            }
            else
            {
                OnChangeToAstreaPurifiedCutsceneScenario.Raise();
            }
        }

        /// <summary>
        /// Disabling this component stops Update from polling until the final cutscene enables it
        /// again.
        /// </summary>
        public void SkipButtonPressed()
        {
            enabled = false;
            dialogueHandler.SkipButtonPressed();

            EndDialogueCutsceneGoToFinalCutscene();
        }

        public void EndDialogueCutsceneGoToFinalCutscene()
        {
            // Music fades out and the final cutscene sound starts before the screen fades.
            BackgroundMusic.instance.OnStopCurrentBGM();
            ReferenceSingleton<SFXHandler>.Instance.PlaySFXWithEventInstanceReference(ref finalCutsceneSFXEventInstance, finalCutsceneSFX);

            fadeCanvasGroup.Fade(true, () =>
            {
                InvokeAlternatives.Invoke(this, 0.5f, () =>
                {
                    dialogueInputCanvasGameObject.SetActive(false);
                    finalCutscene.SetActive(true);
                    fadeCanvasGroup.Fade(false);

                    skipCutsceneButtonCanvasGameObject.SetActive(true);
                    // Setting this flag together with enabled makes Update switch to the second
                    // glyph from the next frame on.
                    finalCutsceneStarted = true;
                    enabled = true;
                });
            });
        }

        /// <summary>
        /// After a skip, scene 8 is not activated here; the skip path decides which scene is shown.
        /// </summary>
        public void Scene7AnimationEnded()
        {
            if (!skipCutsceneButtonPressed)
            {
                scene8.SetActive(true);
                backgroundPurpleScene8.Play();
            }
        }

        public void Scene8AstreaLogoAppeared()
        {
            OnPlayTitleScreenBGMAstreaPurifiedCutscene.Raise();
        }

        /// <summary>
        /// On the first defeat ever, credits are created and the flag is saved, so every later run
        /// takes the else branch and fades straight back. Credits end through
        /// OnCreditsScrollingEnded.
        /// </summary>
        public void FinalCutsceneEnded()
        {
            finalCutsceneEnded = true;

            if (!saveSystem.LoadIsDefeatedAstreaAtLeastOnce())
            {
                astreaLogoFinal.SetActive(false);

                creditsCanvasGameObject = Instantiate(creditsCanvasPrefab);
                creditsCanvasGameObject.GetComponent<CreditsCanvas>().InitializeFinalCutscene(dicePreviewCameraReference.value);
                saveSystem.SaveIsDefeatedAstreaAtLeastOnce(true);
            }
            else
            {
                fadeCanvasGroup.Fade(true, AfterFadeCanvasGroupInOnFinalCutsceneAction);
            }
        }

        /// <summary>
        /// This closing step is shared by the normal end and the skip path. It leaves scene 7
        /// active and scene 8 off, restores the panel and HUD, and fades back in after 0.1 s.
        /// </summary>
        private void AfterFadeCanvasGroupInOnFinalCutsceneAction()
        {
            skipCutsceneButtonCanvasGameObject.SetActive(false);
            scene8.SetActive(false);
            scene7.SetActive(true);
            playerLoseVictoryPanel.gameObject.SetActive(true);
            playerLoseVictoryPanel.FinalCutsceneEnded();
            ToggleGameObjects(true);
            OnUpdateCharacterIconAstreaDefeated.Raise();

            InvokeAlternatives.Invoke(this, 0.1f, () =>
            {
                fadeCanvasGroup.Fade(false);
            });
        }

        /// <summary>
        /// Used both by the skip button and by the end of the credits scroll. It stops the cutscene
        /// sound, fades, restarts the title music and tidies the scene on the next frame before the
        /// shared closing step.
        /// </summary>
        public void SkipFinalCutsceneButtonPressed()
        {
            finalCutsceneEnded = true;
            skipCutsceneButtonPressed = true;
            ReferenceSingleton<SFXHandler>.Instance.StopSFX(ref finalCutsceneSFXEventInstance);

            fadeCanvasGroup.Fade(true, () =>
            {
                OnPlayTitleScreenBGMAstreaPurifiedCutscene.Raise();

                InvokeAlternatives.InvokeAfterFrame(this, () =>
                {
                    if (creditsCanvasGameObject != null)
                    {
                        Destroy(creditsCanvasGameObject);
                    }

                    part2GameObject.SetActive(true);

                    // Example: if the skip comes before either scene has been activated, scene 7
                    // is turned on with its sky tween set fully to one.
                    if (!scene7.activeInHierarchy && !scene8.activeInHierarchy)
                    {
                        scene7.SetActive(true);
                        skyBackgroundScene7.SetLerpToOne();
                    }

                    for (int i = 0; i < gameObjectToTurnOffOnSkipButtonPressed.Length; i++)
                    {
                        // These objects are destroyed, not deactivated, so they are gone for the
                        // rest of this scene.
                        Destroy(gameObjectToTurnOffOnSkipButtonPressed[i]);
                    }

                    AfterFadeCanvasGroupInOnFinalCutsceneAction();
                }, false);
            });
        }

        /// <summary>
        /// Ending credits run through the same path as a skip, so the final state is the same
        /// either way.
        /// </summary>
        public void OnCreditsScrollingEnded()
        {
            SkipFinalCutsceneButtonPressed();
        }
    }
}
