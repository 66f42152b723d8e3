/*
 * Drives one choice row of an event panel, and also has a shrine variant. Initialize binds the row
 * to an EventButtonData and to the EventsPanel that owns it. It shows a preview icon (omen, die
 * face or effect) according to the action's type and narrows the texts when any icon shows. It
 * then wires a click that runs the action and asks the panel either to rewrite its description and
 * buttons or to fade out. The panel calls back into the row to fade and clear its texts, and the
 * row calls the panel to fade out and toggle the background. InitializeShrine binds the same data
 * without a panel and reports clicks to a ShrineProp instead.
 */
using System;
using DG.Tweening;
using Febucci.UI;
using MyBox;
using TMPro;
using GalreNia.Variables;
using UnityEngine;
using UnityEngine.UI;
using GalreNia.Events;
using NaughtyAttributes;

namespace Astrea
{
    /// <summary>
    /// Fields marked HideIf(shrine) are hidden in the inspector for shrine rows; InitializeShrine
    /// itself directly touches only the lore text, the click sound and the button.
    /// </summary>
    public class EventButton : ZoomableInstance
    {
        #region Variables

        [Header("Components")]
        [SerializeField] private TextMeshProUGUI loreText;
        [SerializeField] private FMODEventReferenceReference genericClickFMODEventReferenceReference;
        [SerializeField, HideIf(nameof(shrine))] private TextAnimatorPlayer loreTextAnimatorPlayer;
        [SerializeField, HideIf(nameof(shrine))] private TextMeshProUGUI resultText;
        [SerializeField, HideIf(nameof(shrine))] private TextAnimatorPlayer resultTextAnimatorPlayer;
        [SerializeField] private Button button;
        [SerializeField, HideIf(nameof(shrine))] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField, HideIf(nameof(shrine))] private CanvasGroup canvasGroup;

        [SerializeField, HideIf(nameof(shrine))]
        private OmenInstance omenInstance;

        [SerializeField, HideIf(nameof(shrine))]
        private OmensListsList omensListsList;

        [SerializeField, HideIf(nameof(shrine))]
        private DiceFaceInstance2D diceFaceInstance2D;

        [SerializeField, HideIf(nameof(shrine))]
        private EffectInstance effectInstance;

        [Header("Text Width")]
        [SerializeField] private float defaultTextWidth = 725;
        [SerializeField] private float reducedTextWidth = 510;

        [Header("Shrine")]
        [SerializeField] private bool shrine;
        
        [Header("Events")]
        [SerializeField] private VoidEvent OnEventButtonClickEvent;

        /// <summary>
        /// Set by Initialize and read later by the click closure and the fade helpers;
        /// InitializeShrine sets only eventButtonData.
        /// </summary>
        private EventButtonData eventButtonData;
        private EventsPanel eventsPanel;
        private int buttonIndex;
        /// <summary>
        /// Fade length passed in by the panel and used by FadeCanvasGroupFadeOut.
        /// </summary>
        private float textsUpdateFadeOutDuration;
        public EventButtonData EventButtonData => eventButtonData;
        public EventsPanel EventsPanel => eventsPanel;
        public int ButtonIndex => buttonIndex;

        #endregion

        #region Methods

        /// <summary>
        /// A delayToShowText of 0 starts the text animation at once. A positive value such as 0.3
        /// starts it that many seconds later. A negative value, such as the -1 the panel passes on
        /// updates, leaves it unstarted so the panel can start it itself. firstInitialize marks the
        /// initial set of rows and changes both how the row appears and what a click does.
        /// </summary>
        public void Initialize(EventButtonData eventButtonData, EventsPanel eventsPanel, int buttonIndex, float delayToShowText, bool firstInitialize, float textsUpdateFadeOutDuration)
        {
            this.eventButtonData = eventButtonData;
            this.eventsPanel = eventsPanel;
            this.buttonIndex = buttonIndex;
            this.textsUpdateFadeOutDuration = textsUpdateFadeOutDuration;
            // Local flag, separate from the field of the same name, set when any preview icon is
            // shown.
            bool reducedTextWidth = false;

            // Each icon kind has its own type check, and a non-matching action hides that icon,
            // since pooled rows still carry the previous event's state.
            if (eventButtonData.eventAction is OmenDataEventAction)
            {
                omenInstance.gameObject.SetActive(true);
                OmenDataEventAction omenDataEventAction = eventButtonData.eventAction as OmenDataEventAction;
                omenInstance.Initialize(omenDataEventAction.OmenData, 0);
                // The omen is recorded as discovered as soon as it is offered on a row.
                omensListsList.BlessingDiscovered(omenDataEventAction.OmenData);
                reducedTextWidth = true;
            }
            else
            {
                omenInstance.gameObject.SetActive(false);
            }
            
            if (eventButtonData.eventAction is ForgeDiceRewardEventAction)
            {
                diceFaceInstance2D.gameObject.SetActive(true);
                ForgeDiceRewardEventAction forgeDiceRewardEventAction = eventButtonData.eventAction as ForgeDiceRewardEventAction;
                diceFaceInstance2D.Initialize(null, forgeDiceRewardEventAction.ForgeDiceReward.DiceFace, CompendiumItemState.Discovered);
                reducedTextWidth = true;
            }
            else if (eventButtonData.eventAction is DiePrototypeCreationEventAction)
            {
                diceFaceInstance2D.gameObject.SetActive(true);
                DiePrototypeCreationEventAction diePrototypeCreationEventAction = eventButtonData.eventAction as DiePrototypeCreationEventAction;
                // Only the die's first face is shown as its preview.
                diceFaceInstance2D.Initialize(null, diePrototypeCreationEventAction.Die.GetDiceFaces().First(), CompendiumItemState.Discovered);
                reducedTextWidth = true;
            }
            else if (eventButtonData.eventAction is ChangeStarterWithANewDieEventAction)
            {
                diceFaceInstance2D.gameObject.SetActive(true);
                ChangeStarterWithANewDieEventAction changeStarterWithANewDieEventAction = eventButtonData.eventAction as ChangeStarterWithANewDieEventAction;
                diceFaceInstance2D.Initialize(null, changeStarterWithANewDieEventAction.Dice.GetDiceFaces().First(), CompendiumItemState.Discovered);
                reducedTextWidth = true;
            }
            else
            {
                diceFaceInstance2D.gameObject.SetActive(false);
            }
            
            if (eventButtonData.eventAction is StartingEffectToSentinelEventAction)
            {
                effectInstance.gameObject.SetActive(true);
                StartingEffectToSentinelEventAction startingEffectToSentinelEventAction = eventButtonData.eventAction as StartingEffectToSentinelEventAction;
                StartingEffect startingEffect = startingEffectToSentinelEventAction.CompanionStartingEffectReward.StartingEffect;
                effectInstance.Initialize(startingEffect.Effect, startingEffect.EffectAmount, null, null, false, false, false);
                // The action receives the effect instance after it has been set up with the
                // reward's effect and amount.
                startingEffectToSentinelEventAction.InitializeEffectInstance(effectInstance);
                reducedTextWidth = true;
            }
            else
            {
                effectInstance.gameObject.SetActive(false);
            }

            // Example: a forge reward shows a die face, so both texts become 510 wide; an action
            // with no icon gets 725.
            if (reducedTextWidth)
            {
                resultText.rectTransform.SetSizeDeltaX(this.reducedTextWidth);
                loreText.rectTransform.SetSizeDeltaX(this.reducedTextWidth);
            }
            else
            {
                resultText.rectTransform.SetSizeDeltaX(this.defaultTextWidth);
                loreText.rectTransform.SetSizeDeltaX(this.defaultTextWidth);
            }

            // enableActionDescriptionPanel comes from the base class;
            // InitializeActionDescriptionPanel checks the same action flag.
            enableActionDescriptionPanel = eventButtonData.eventAction.EventActionWithTooltip;

            // Initial rows run the action's FirstInitialize hook and appear at full alpha,
            // interactive at once; rebuilt rows fade in instead.
            if (firstInitialize)
            {
                eventButtonData.eventAction.FirstInitialize(this);
                canvasGroup.alpha = 1;
                canvasGroup.interactable = true;
                canvasGroup.blocksRaycasts = true;
            }
            else
            {
                fadeCanvasGroup.Fade(true, null, -1);
            }

            // Runs on every initialization, after the first-time hook and before the enabled state
            // is evaluated.
            eventButtonData.eventAction.Initialize(this);
            UpdateIsEventButtonEnabled();
            // Rows come from a pool, so old listeners are cleared to stop a previous event's click
            // from firing as well.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                genericClickFMODEventReferenceReference.PlaySFX();

                // The bypass applies only to rows created in the first pass; a row rebuilt after
                // an update runs its action normally.
                if (eventButtonData.IgnoreFirstButtonClickLogicAndUpdateEventDescriptionAndButtons && firstInitialize)
                {
                    eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(buttonIndex,
                        eventButtonData.eventAction.InstantlyUpdate,
                        eventButtonData.eventAction.EnableCustomEventButtonOnUpdate ? eventButtonData.eventAction.CustomEventButtonOnUpdate : null);
                }
                else
                {
                    eventButtonData.eventAction.ExecuteAction(this);
                    
                    // After the action runs, the panel either rewrites its description and buttons
                    // or, unless the action opts out, fades out and is stored according to the
                    // action's settings.
                    if (eventButtonData.eventAction.EventButtonPressedUpdateEventDescriptionAndButtons)
                    {
                        eventsPanel.EventButtonPressedUpdateEventDescriptionAndButtons(buttonIndex,
                            eventButtonData.eventAction.InstantlyUpdate,
                            eventButtonData.eventAction.EnableCustomEventButtonOnUpdate ? eventButtonData.eventAction.CustomEventButtonOnUpdate : null);
                    }
                    else if (!eventButtonData.eventAction.DontCallOnEventButtonPressed)
                    {
                        EventButtonPressedFadeOutEventsPanel(
                            eventButtonData.eventAction.DontStoreEventsPanel, 
                            eventButtonData.eventAction.StoreEventsPanelDelay,
                            eventButtonData.eventAction.IgnoreDisableRewardsAnimation);
                    }
                }
                
                // Raised on every click path, after the panel has been told.
                OnEventButtonClickEvent.Raise();

                if (eventButtonData.eventAction != null)
                {
                    // Listeners on the panel receive the action of the clicked row.
                    eventsPanel.onEventButtonPressed?.Invoke(eventButtonData.eventAction);
                }
            });
            
            // Texts are set before the animators are started below.
            UpdateEventButtonText();

            if (delayToShowText == 0)
            {
                StartShowingButtonTexts();
            }
            else if (delayToShowText > 0)
            {
                InvokeAlternatives.Invoke(this, delayToShowText, () => { StartShowingButtonTexts(); });
            }
        }

        public void StartShowingButtonTexts()
        {
            loreTextAnimatorPlayer.StartShowingText();
            resultTextAnimatorPlayer.StartShowingText();
        }

        /// <summary>
        /// Reward variant: shows only the reward's name as lore text. On click it grants the reward
        /// and fades out the panel with default arguments.
        /// </summary>
        public void Initialize(Reward reward)
        {
            loreText.SetText(reward.RewardName);
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                reward.GetReward();
                eventsPanel.EventButtonPressedFadeOutEventsPanel();
            });
        }

        /// <summary>
        /// Only actions flagged for tooltips fill the description panel handed down by the base
        /// class.
        /// </summary>
        public override void InitializeActionDescriptionPanel()
        {
            if (eventButtonData.eventAction.EventActionWithTooltip)
            {
                eventButtonData.eventAction.InitializeActionDescriptionPanel(actionDescriptionPanel);
            }
        }

        /// <summary>
        /// Text comes from the data's current IDs, which the panel sets before initializing the
        /// row.
        /// </summary>
        public void UpdateEventButtonText()
        {
            loreText.SetText(eventButtonData.GetEventButtonLoreText());
            
            string eventButtonResultText = eventButtonData.GetEventButtonResultText();

            // An empty result string hides the whole container that parents the result text; any
            // other string shows it again, since a pooled row may still have it hidden.
            if (eventButtonResultText == "")
            {
                resultText.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                resultText.transform.parent.gameObject.SetActive(true);

                resultText.SetText(eventButtonResultText);
            }
        }

        public void UpdateIsEventButtonEnabled()
        {
            ToggleButton(eventButtonData.IsEventButtonEnabled());
        }

        public void EventButtonPressedFadeOutEventsPanel(bool dontStoreAfterFadeOut, float storeEventsPanelDelay, bool ignoreDisableRewardsAnimation)
        {
            eventsPanel.EventButtonPressedFadeOutEventsPanel(dontStoreAfterFadeOut, storeEventsPanelDelay, ignoreDisableRewardsAnimation);
        }

        public void ToggleBackgroundPurpleForTransitionIgnoreParentGroups(bool value)
        {
            eventsPanel.ToggleBackgroundPurpleForTransitionIgnoreParentGroups(value);
        }
        
        public void ToggleButton(bool value)
        {
            button.interactable = value;
        }

        /// <summary>
        /// Fades out over textsUpdateFadeOutDuration, then runs the optional callback; the panel
        /// calls this on every row before replacing the rows.
        /// </summary>
        public void FadeCanvasGroupFadeOut(Action afterFadeAction = null)
        {
            fadeCanvasGroup.Fade(false, afterFadeAction, textsUpdateFadeOutDuration);
        }

        public void FadeCanvasGroupFadeIn()
        {
            fadeCanvasGroup.Fade(true);
        }

        /// <summary>
        /// Makes the row invisible and clears both texts at once, without animation; used by the
        /// panel's immediate clean-up path.
        /// </summary>
        public void SetTextsToEmptyAndAlphaCanvasGroupToZero()
        {
            canvasGroup.alpha = 0;
            loreText.SetText("");
            resultText.SetText("");
        }

        /// <summary>
        /// A shrine click plays the sound, runs the action and notifies the ShrineProp; it does not
        /// touch an events panel, the result text or the text animators.
        /// </summary>
        public void InitializeShrine(EventButtonData eventButtonData, ShrineProp shrineProp)
        {
            this.eventButtonData = eventButtonData;
            eventButtonData.eventAction.Initialize(this);
            UpdateIsEventButtonEnabled();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                genericClickFMODEventReferenceReference.PlaySFX();
                eventButtonData.eventAction.ExecuteAction(this);
                shrineProp.EventButtonPressed();
            });
            loreText.SetText(eventButtonData.GetEventButtonLoreText());
        }
        #endregion
    }
}
