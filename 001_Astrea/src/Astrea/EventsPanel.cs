/*
 * Presents an event: its name, its description text, a sprite object spawned from the event setup,
 * and one pooled EventButton per button data. Initialize clears the old rows, builds the new ones
 * a frame later, then forces the layout and fades in one frame after that. A button press comes
 * back here to do one of two things. It may replace the description and leave a single row, either
 * at once or later through OnUpdateUpdateEventDescriptionAndButtonsNotInstantly. Or it may fade
 * the panel out and return it to the pool, sometimes deferred until OnEnteredMap. The setup, the
 * pressed index and two store-on-map flags are the state shared between these steps.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using FMODUnity;
using TMPro;
using UnityEngine;
using MyBox;
using Febucci.UI;
using GalreNia.Events;
using GalreNia.Variables;
using Febucci.UI.Core;
using UnityEngine.Serialization;
using UnityEngine.UI;
using static Astrea.ButtonCustomEventSetup;
using Random = UnityEngine.Random;

namespace Astrea
{
    public class EventsPanel : MonoBehaviour
    {
        #region Variables

        [Header("Components")]
        [SerializeField] private TextMeshProUGUI eventNameText;
        [SerializeField] private TextMeshProUGUI eventText;
        [SerializeField] private TextAnimatorPlayer eventTextAnimatorPlayer;
        [SerializeField] private FadeCanvasGroup eventTextFadeCanvasGroup;
        [SerializeField] private CanvasGroup eventTextCanvasGroup;
        [SerializeField] private Transform eventButtonsHolder;
        [SerializeField] private GameObject eventButtonPrefab;
        [SerializeField] private Transform eventSpriteGameObjectHolder;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private CanvasGroup backgroundPurpleForTransition;
        
        [Header("Events")]
        [SerializeField] private VoidEvent OnShowBackButtonHideSkipButtonDiceRewardEvent;

        /// <summary>
        /// Seconds before the description and the first rows start revealing their text.
        /// </summary>
        [SerializeField] private float delayToShowText = 0.3f;
        /// <summary>
        /// Fade length for the description text and for each row's fade-out.
        /// </summary>
        [SerializeField] private float textsUpdateFadeOutDuration = 0.2f;
        /// <summary>
        /// Used only by the non-instant update, as the wait before the new text is revealed.
        /// </summary>
        [SerializeField] private float delayToUpdateEventText = 0.3f;

        /// <summary>
        /// Invoked after each row click whose action is not null.
        /// </summary>
        public Action<EventAction> onEventButtonPressed;

        /// <summary>
        /// Font size captured in Awake and restored whenever the Russian override does not apply.
        /// </summary>
        private float defaultEventTextSize;
        private GameObject eventSpriteGameObject;
        private ButtonCustomEventSetup buttonCustomEventSetup;
        /// <summary>
        /// Either flag makes OnEnteredMap store the panel, and both are cleared there.
        /// </summary>
        private bool callOnEventButtonPressedButDontStoreEventsPanelState;
        private bool storeWhenEnteredMap;
        /// <summary>
        /// Remembered by a non-instant update and read by
        /// OnUpdateUpdateEventDescriptionAndButtonsNotInstantly.
        /// </summary>
        private int buttonPressedIndex;
        /// <summary>
        /// Invoked by OnAfterRewardFadeInCanvasAndUpdateEventsPanel, so it must be set through
        /// SetComingBackFromFadeAction before that call.
        /// </summary>
        private Action comingBackFromFadeAction = null;
        
        public GameObject EventSpriteGameObject => eventSpriteGameObject;

        public void SetComingBackFromFadeAction(Action comingBackFromFadeAction)
        {
            this.comingBackFromFadeAction = comingBackFromFadeAction;
        }

        #endregion
        
        #region Methods
        
        private void Awake()
        {
            defaultEventTextSize = eventText.fontSize;

            // Registers the row prefab's pool, which InitializeButton later draws from by prefab
            // name.
            ReferenceSingleton<PoolHandler>.Instance.AddPool(eventButtonPrefab);
        }

        public void Initialize(ButtonCustomEventSetup buttonCustomEventSetup)
        {
            fadeCanvasGroup.CanvasGroup.interactable = true;
            this.buttonCustomEventSetup = buttonCustomEventSetup;
            // Undoes any ignore flag set by an earlier fade-out, so the background follows the
            // panel's alpha again.
            backgroundPurpleForTransition.ignoreParentGroups = false;
            
            // The previous sprite object goes back to the pool before the new one is spawned,
            // since the back-button handlers re-run this method.
            if (eventSpriteGameObject != null)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(eventSpriteGameObject);
            }
            
            eventSpriteGameObject = buttonCustomEventSetup.SpawnEventSpritesGameObject(eventSpriteGameObjectHolder);

            if (eventSpriteGameObject.TryGetComponent(out EventVisualFeedback eventVisualFeedback))
            {
                eventVisualFeedback.Initialize(this);
            }

            gameObject.SetActive(true);

            eventNameText.SetText(buttonCustomEventSetup.EventName);

            // The update paths fade this text out, so it is forced visible again here.
            eventTextFadeCanvasGroup.CanvasGroup.alpha = 1;

            // Example: with Russian active and the override enabled, the setup's size is used; in
            // every other case the size captured in Awake comes back.
            if (LanguagesIndexes.IsCurrentLanguageRussian() && buttonCustomEventSetup.EnableRussianLanguageCustomEventTextSize)
            {
                eventText.fontSize = buttonCustomEventSetup.RussianLanguageCustomEventTextSize;
            }
            else
            {
                eventText.fontSize = defaultEventTextSize;
            }
            
            eventText.SetText(buttonCustomEventSetup.EventDescription);
            InvokeAlternatives.Invoke(this, delayToShowText, () =>
            {
                StartShowingEventText();
            });

            // Old rows are stored now; the new ones are created only after a frame.
            StoreAllButtons();
            
            // Each row gets index i, which selects its lore and result IDs and is the index the
            // row reports on click.
            InvokeAlternatives.InvokeAfterFrame(this, () =>
            {
                EventButtonData[] eventButtonDatas = buttonCustomEventSetup.GetEventButtonDatas();
            
                for (int i = 0; i < eventButtonDatas.Length; i++)
                {
                    InitializeButton(eventButtonDatas[i], i, delayToShowText, true);
                }
            
                // A second frame passes before the new rows' layout is forced and the panel fades
                // in; joystick input is then set up for those rows.
                InvokeAlternatives.InvokeAfterFrame(this, () =>
                {
                    LayoutRebuilder.ForceRebuildLayoutImmediate(eventButtonsHolder.GetComponent<RectTransform>());
                    fadeCanvasGroup.Fade(true);
                    CheckJoystick();
                }, ignoreTimeScale: false);
            }, ignoreTimeScale: false);
        }

        private void CheckJoystick()
        {
            ReferenceSingleton<InputManager>.Instance.InitializeEventJoystickInput(this);
        }

        public void StoreAllButtons()
        {
            List<Transform> eventButtonsTransforms = eventButtonsHolder.GetChildren();

            for (int i = 0; i < eventButtonsTransforms.Count; i++)
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(eventButtonsTransforms[i].gameObject);
            }
        }

        public void SetButtonTextsToEmptyAndAlphaCanvasGroupToZero()
        {
            List<Transform> eventButtonsTransforms = eventButtonsHolder.GetChildren();

            for (int i = 0; i < eventButtonsTransforms.Count; i++)
            {
                eventButtonsTransforms[i].GetComponent<EventButton>().SetTextsToEmptyAndAlphaCanvasGroupToZero();
            }
        }

        private void FadeCanvasGroupButtons()
        {
            List<Transform> eventButtonsTransforms = eventButtonsHolder.GetChildren();

            for (int i = 0; i < eventButtonsTransforms.Count; i++)
            {
                eventButtonsTransforms[i].GetComponent<EventButton>().FadeCanvasGroupFadeOut();
            }
        }

        /// <summary>
        /// For the lore ID, success wins over failure if both are set, and the plain lore ID is
        /// used otherwise. The result ID is always the plain one. Every ID is looked up through
        /// GetEventButtonDataIDIndex(i), not through i directly.
        /// </summary>
        private void InitializeButton(EventButtonData eventButtonData, int i, float customDelayToShowText, bool firstInitialize, bool useLoreSuccess = false, bool useLoreFailure = false)
        {
            if (useLoreSuccess)
            {
                eventButtonData.SetLoreTextID(buttonCustomEventSetup.GetEventButtonLoreDescriptionSuccessID(eventButtonData.GetEventButtonDataIDIndex(i)));
            }
            else if (useLoreFailure)
            {
                eventButtonData.SetLoreTextID(buttonCustomEventSetup.GetEventButtonLoreDescriptionFailureID(eventButtonData.GetEventButtonDataIDIndex(i)));
            }
            else
            {
                eventButtonData.SetLoreTextID(buttonCustomEventSetup.GetEventButtonLoreDescriptionID(eventButtonData.GetEventButtonDataIDIndex(i)));
            }
            
            eventButtonData.SetResultTextID(buttonCustomEventSetup.GetEventButtonResultDescriptionID(eventButtonData.GetEventButtonDataIDIndex(i)));
            ReferenceSingleton<PoolHandler>.Instance
                .GetObject(eventButtonPrefab.name, eventButtonsHolder)
                .GetComponent<EventButton>().Initialize(eventButtonData, this, i, customDelayToShowText, firstInitialize, textsUpdateFadeOutDuration);
        }

        /// <summary>
        /// Reward list variant: rows are instantiated rather than taken from the pool, three frames
        /// later, each carrying only a name and a reward.
        /// </summary>
        public void Initialize(string rewardName, Reward[] rewards)
        {
            gameObject.SetActive(true);
            
            eventNameText.SetText(rewardName);

            InvokeAlternatives.InvokeAfterMultipleFrames(this, 3, () =>
            {
                for (int i = 0; i < rewards.Length; i++)
                {
                    Instantiate(eventButtonPrefab, eventButtonsHolder)
                        .GetComponent<EventButton>().Initialize(rewards[i]);
                }
            });
        }

        /// <summary>
        /// With the defaults, the panel fades out and is stored as soon as the fade ends. A
        /// storeEventsPanelDelay of 0.5 stores it half a second after the fade instead.
        /// dontStoreAfterFadeOut keeps the panel after the fade, sets the background to ignore the
        /// parent's alpha, and leaves storing to OnEnteredMap.
        /// </summary>
        public void EventButtonPressedFadeOutEventsPanel(bool dontStoreAfterFadeOut = false, float storeEventsPanelDelay = 0, bool ignoreDisableRewardsAnimation = false)
        {
            if (dontStoreAfterFadeOut)
            {
                callOnEventButtonPressedButDontStoreEventsPanelState = true;
                ToggleBackgroundPurpleForTransitionIgnoreParentGroups(true);
            }
            
            // When the rewards animation is disabled and not overridden, the panel still fades but
            // is only marked to be stored on entering the map, and the background is uncoupled
            // when the fade ends.
            if (!ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation | ignoreDisableRewardsAnimation)
            {
                fadeCanvasGroup.Fade(false, () => 
                {
                    if (!dontStoreAfterFadeOut)
                    {
                        if (storeEventsPanelDelay > 0)
                        {
                            InvokeAlternatives.Invoke(this, storeEventsPanelDelay, () =>
                            {
                                ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
                            });
                        }
                        else
                        {
                            ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
                        }
                    }
                });
            }
            else
            {
                fadeCanvasGroup.Fade(false, () => 
                {
                    ToggleBackgroundPurpleForTransitionIgnoreParentGroups(true);
                });

                storeWhenEnteredMap = true;
            }
        }

        public void ToggleBackgroundPurpleForTransitionIgnoreParentGroups(bool value)
        {
            backgroundPurpleForTransition.ignoreParentGroups = value;
        }

        /// <summary>
        /// With instantlyUpdate, every row and the description fade out; then the text is replaced,
        /// the rows are stored and a single row is built. Otherwise only the index is kept for
        /// OnUpdateUpdateEventDescriptionAndButtonsNotInstantly.
        /// </summary>
        public void EventButtonPressedUpdateEventDescriptionAndButtons(int buttonIndex, 
            bool instantlyUpdate, EventButtonData customEventButtonOnUpdate, string customEventText = "", bool useLoreSuccess = false, bool useLoreFailure = false)
        {
            if (instantlyUpdate)
            {
                FadeCanvasGroupButtons();
                eventTextFadeCanvasGroup.Fade(false, () =>
                {
                    // A non-empty custom text overrides the setup's pressed description for this
                    // button.
                    if (customEventText != "")
                    {
                        eventText.SetText(customEventText);
                    }
                    else
                    {
                        eventText.SetText(buttonCustomEventSetup.GetButtonPressedEventDescription(buttonIndex));
                    }

                    StoreAllButtons();
                    
                    if (customEventButtonOnUpdate != null)
                    {
                        // Delay -1 keeps the new row's text unstarted until the next frame below;
                        // the custom row keeps the pressed button's index.
                        InitializeButton(customEventButtonOnUpdate, buttonIndex, -1, false, useLoreSuccess, useLoreFailure);
                    }
                    else
                    {
                        // Without a custom row, the setup's last button data is shown.
                        InitializationLastButton();
                    }

                    InvokeAlternatives.InvokeAfterFrame(this, () =>
                    {
                        // Restores the description's alpha after the fade-out, before revealing
                        // the new text.
                        eventTextCanvasGroup.alpha = 1;
                        StartShowingEventText();
                        StartShowingLastButtonText();
                        CheckJoystick();
                    }, ignoreTimeScale: false);
                }, textsUpdateFadeOutDuration);
            }
            else
            {
                buttonPressedIndex = buttonIndex;
            }
        }

        /// <summary>
        /// Example: with three button datas, the last one is built at index 2.
        /// </summary>
        private void InitializationLastButton(int customDelayToShowText = -1)
        {
            EventButtonData[] eventButtonDatas = buttonCustomEventSetup.GetEventButtonDatas();
            InitializeButton(eventButtonDatas.Last(), eventButtonDatas.Length - 1, customDelayToShowText, false);
        }

        private void StartShowingLastButtonText()
        {
            // Relies on the newly built row being the holder's last child.
            Transform lastButton = eventButtonsHolder.GetLastChild();
            EventButton eventButton = lastButton.GetComponent<EventButton>();
            eventButton.StartShowingButtonTexts();
        }

        private void StartShowingEventText()
        {
            eventTextAnimatorPlayer.StartShowingText();
        }

        /// <summary>
        /// Swaps in a failure text with the same fade, next-frame reveal and joystick refresh as
        /// the instant update, but leaves the rows as they are.
        /// </summary>
        public void EventButtonPressedUpdateEventDescriptionFailure(string eventTextFailure)
        {
            eventTextFadeCanvasGroup.Fade(false, () =>
            {
                eventText.SetText(eventTextFailure);

                InvokeAlternatives.InvokeAfterFrame(this, () =>
                {
                    eventTextCanvasGroup.alpha = 1;
                    StartShowingEventText();
                    CheckJoystick();
                }, ignoreTimeScale: false);
            }, textsUpdateFadeOutDuration);
        }

        public string GetButtonPressedEventDescriptionSuccess(int buttonIndex)
        {
            return buttonCustomEventSetup.GetButtonPressedEventDescriptionSuccess(buttonIndex);
        }

        public string GetButtonPressedEventDescriptionFailure(int buttonIndex)
        {
            return buttonCustomEventSetup.GetButtonPressedEventDescriptionFailure(buttonIndex);
        }

        public void SetEventTextEmpty()
        {
            eventText.SetText("");
        }

        /// <summary>
        /// When the rewards animation runs normally, or is forced, everything is cleared and stored
        /// without fading; when it is disabled, the faded clean-up is used instead.
        /// </summary>
        public void CleanEventDescriptionAndButtons(bool ignoreDisableRewardsAnimation = false)
        {
            if (!ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation | ignoreDisableRewardsAnimation)
            {
                SetEventTextEmpty();
                SetButtonTextsToEmptyAndAlphaCanvasGroupToZero();
                StoreAllButtons();
            }
            else
            {
                CleanEventDescriptionAndButtonsWithFade();
            }
        }

        /// <summary>
        /// Rows are stored only once the description's fade has finished.
        /// </summary>
        public void CleanEventDescriptionAndButtonsWithFade()
        {
            FadeCanvasGroupButtons();
            eventTextFadeCanvasGroup.Fade(false, () =>
            {
                StoreAllButtons();
            }, textsUpdateFadeOutDuration);
        }

        public void StoreWhenEnteredMap()
        {
            storeWhenEnteredMap = true;
        }

        /// <summary>
        /// Non-instant counterpart of the update: it uses buttonPressedIndex, swaps the text and
        /// rows without a fade, and reveals them after delayToUpdateEventText.
        /// </summary>
        public void OnUpdateUpdateEventDescriptionAndButtonsNotInstantly()
        {
            eventText.SetText(buttonCustomEventSetup.GetButtonPressedEventDescription(buttonPressedIndex));

            StoreAllButtons();
            InitializationLastButton();

            InvokeAlternatives.Invoke(this, delayToUpdateEventText, () =>
            {
                StartShowingEventText();
                StartShowingLastButtonText();
                CheckJoystick();
            });
        }

        /// <summary>
        /// Stores the panel if a deferred store or a kept-after-fade state was recorded, and resets
        /// both flags so a later visit does not store it again.
        /// </summary>
        public void OnEnteredMap()
        {
            if (callOnEventButtonPressedButDontStoreEventsPanelState || storeWhenEnteredMap)
            {
                callOnEventButtonPressedButDontStoreEventsPanelState = false;
                storeWhenEnteredMap = false;
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
            }
        }

        /// <summary>
        /// With the rewards animation disabled there is no fade: the panel is marked to be stored
        /// on the map and the action runs at once.
        /// </summary>
        public void OnFadeEventsPanelWithAction(bool value, Action afterFadeAction)
        {
            if (!ReferenceSingleton<GameplayHandler>.Instance.DisableRewardsAnimation)
            {
                fadeCanvasGroup.Fade(value, afterFadeAction);
            }
            else
            {
                storeWhenEnteredMap = true;
                afterFadeAction?.Invoke();
            }
        }
        
        public void OnFadeEventsPanelWithActionIgnoreDisableRewardsAnimation(bool value, Action afterFadeAction)
        {
            fadeCanvasGroup.Fade(value, afterFadeAction);
        }

        public void OnAfterRewardFadeInCanvasAndUpdateEventsPanel()
        {
            fadeCanvasGroup.Fade(true);
            comingBackFromFadeAction.Invoke();
        }

        /// <summary>
        /// The three back handlers re-run Initialize with the current setup, only for setups that
        /// allow it.
        /// </summary>
        public void OnBackDuplicateDicePanelButtonPressed()
        {
            if (!buttonCustomEventSetup.CanInitializeAgain)
                return;
            
            Initialize(buttonCustomEventSetup);
        }

        public void OnBackDestroyDicePanelButtonPressed()
        {
            if (!buttonCustomEventSetup.CanInitializeAgain)
                return;
            
            Initialize(buttonCustomEventSetup);
        }

        public void OnBackForgeDicePanelButtonPressed()
        {
            if (!buttonCustomEventSetup.CanInitializeAgain)
                return;
            
            Initialize(buttonCustomEventSetup);
        }
        
        /// <summary>
        /// For re-initializable setups, a click raises
        /// OnShowBackButtonHideSkipButtonDiceRewardEvent.
        /// </summary>
        public void OnEventButtonClick()
        {
            if (!buttonCustomEventSetup.CanInitializeAgain)
                return;
            
            OnShowBackButtonHideSkipButtonDiceRewardEvent.Raise();
        }
        
        public void OnCompanionPreviewBackButtonPressed()
        {
            if (!buttonCustomEventSetup.CanInitializeAgain)
                return;
            
            // If already in the reward state nothing happens; otherwise the state is switched back
            // before the panel is rebuilt.
            if (ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.PlayerRewardState)
            {
                return;
            }

            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.PlayerRewardState);
            Initialize(buttonCustomEventSetup);
        }

        /// <summary>
        /// Returns the current rows as ZoomableInstance, in child order.
        /// </summary>
        public List<ZoomableInstance> GetEventsButtonZoomableInstance()
        {
            List<ZoomableInstance> zoomableInstances = new List<ZoomableInstance>();
            List<Transform> eventButtons = eventButtonsHolder.GetChildren();

            for (int i = 0; i < eventButtons.Count; i++)
            {
                zoomableInstances.Add(eventButtons[i].GetComponent<EventButton>());
            }

            return zoomableInstances;
        }

        #endregion
    }
}
