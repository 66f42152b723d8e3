/*
 * Base ScriptableObject for event buttons: subclasses override the virtual hooks, whose defaults
 * do nothing, return an empty string, or report the button as enabled. Inspector flags are exposed
 * as read-only properties for the code that handles a press. The private computed bools feed
 * NaughtyAttributes ShowIf and HideIf, so dontCallOnEventButtonPressed, dontStoreEventsPanel and
 * eventButtonPressedUpdateEventDescriptionAndButtons hide one another in the inspector.
 * GetLocalizedString gives subclasses a shortcut to the localization manager.
 */
using GalreNia;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    public class EventAction : ScriptableObject
    {
        [SerializeField] private bool enableEvenActionResultTextID = default;

        /// <summary>
        /// Shown only when eventButtonPressedUpdateEventDescriptionAndButtons is ticked; unlike the
        /// other flags it defaults to true.
        /// </summary>
        [SerializeField, ShowIf("eventButtonPressedUpdateEventDescriptionAndButtons")]
        private bool instantlyUpdate = true;

        /// <summary>
        /// Shown only when enableEvenActionResultTextID is ticked; protected so subclasses can read
        /// it.
        /// </summary>
        [SerializeField, ShowIf("enableEvenActionResultTextID")] protected string eventActionButtonTextID = default;

        [SerializeField] private bool ignoreDisableRewardsAnimation = default;

        public bool IgnoreDisableRewardsAnimation => ignoreDisableRewardsAnimation;

        [SerializeField, HideIf("hideDontCallOnEventButtonPressed")] private bool dontCallOnEventButtonPressed = default;
        public bool DontCallOnEventButtonPressed => dontCallOnEventButtonPressed;

        [SerializeField] private bool dontDisableShopRewardJoystickInput = default;
        public bool DontDisableShopRewardJoystickInput => dontDisableShopRewardJoystickInput;

        /// <summary>
        /// Once any one of the three press-mode flags is ticked, the other two are hidden. Hiding
        /// affects the inspector only and does not clear a value already set.
        /// </summary>
        private bool hideDontCallOnEventButtonPressed => eventButtonPressedUpdateEventDescriptionAndButtons || dontStoreEventsPanel;

        /// <summary>
        /// Hidden while dontCallOnEventButtonPressed is on; its delay field appears only when this
        /// is ticked.
        /// </summary>
        [SerializeField, HideIf("dontCallOnEventButtonPressed")]
        private bool storeEventsPanelWithDelay = default;

        [SerializeField, ShowIf("storeEventsPanelWithDelay")]
        private float storeEventsPanelDelay = default;
        public float StoreEventsPanelDelay => storeEventsPanelDelay;

        [SerializeField, HideIf("hideDontStoreEventsPanel")]
        private bool dontStoreEventsPanel = default;
        public bool DontStoreEventsPanel => dontStoreEventsPanel;

        private bool hideDontStoreEventsPanel => dontCallOnEventButtonPressed || eventButtonPressedUpdateEventDescriptionAndButtons;

        [SerializeField, HideIf("hideEventButtonPressedUpdateEventDescriptionAndButtons")]
        private bool eventButtonPressedUpdateEventDescriptionAndButtons = default;
        public bool EventButtonPressedUpdateEventDescriptionAndButtons => eventButtonPressedUpdateEventDescriptionAndButtons;

        private bool hideEventButtonPressedUpdateEventDescriptionAndButtons => dontCallOnEventButtonPressed || dontStoreEventsPanel;

        [SerializeField] private bool enableCustomEventButtonOnUpdate = default;

        public bool InstantlyUpdate => instantlyUpdate;
        public bool EnableCustomEventButtonOnUpdate => enableCustomEventButtonOnUpdate;

        /// <summary>
        /// Protected so subclasses can pass it when refreshing the panel's description and buttons.
        /// </summary>
        [SerializeField, ShowIf("enableCustomEventButtonOnUpdate")] protected EventButtonData customEventButtonOnUpdate = default;
        public EventButtonData CustomEventButtonOnUpdate => customEventButtonOnUpdate;

        [HorizontalLine(2, EColor.Black)]
        [SerializeField] private bool enableCustomEventButtonResultText = default;
        public bool EnableCustomEventButtonResultText => enableCustomEventButtonResultText;

        [SerializeField] protected bool useResultTextOnLoreTextAndDisableResultText = default;
        public bool UseResultTextOnLoreTextAndDisableResultText => useResultTextOnLoreTextAndDisableResultText;

        [SerializeField] private bool enableCustomEventButtonLoreText = default;
        public bool EnableCustomEventButtonLoreText => enableCustomEventButtonLoreText;

        [HorizontalLine(2, EColor.Black)]
        [SerializeField] private bool eventActionWithTooltip = default;
        public bool EventActionWithTooltip => eventActionWithTooltip;

        public virtual void FirstInitialize(EventButton eventButton) { }
        public virtual void Initialize(EventButton eventButton) { }
        public virtual void ExecuteAction(EventButton eventButton) { }
        public virtual string GetEventButtonLoreText(string loreTextID) { return ""; }
        public virtual string GetEventButtonResultText(string resultTextID) { return ""; }
        /// <summary>
        /// Returning false disables the button; overriders check costs or preconditions here.
        /// </summary>
        public virtual bool IsEventButtonEnabled() { return true; }
        public virtual void InitializeActionDescriptionPanel(ActionDescriptionPanel actionDescriptionPanel) { }
        protected string GetLocalizedString(string id)
        {
            return LocalizationManager.Instance.GetLocalizedString(id);
        }
    }
}
