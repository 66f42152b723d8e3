/*
 * Holds the inspector configuration of a button-driven event and turns it into visuals and
 * localized text. SpawnEventSpritesGameObject takes a pooled copy of the sprites prefab, adding
 * the pool after a first miss. It then configures the skeleton, image, glow and optional effects
 * from the toggles, and calls the virtual InitializeSpineAnimation hook so subclasses can choose
 * animations. Text comes from localization keys built from eventID plus a one-based option number.
 * The pressed description can be shared by all buttons and wrapped with start and end appends.
 * EventButtonData pairs each button with an EventAction and resolves its lore and result text
 * either through that action or through stored text IDs.
 */
namespace Astrea
{
    using GalreNia.ContentSizeFitterPlus;
    using NaughtyAttributes;
    using Spine.Unity;
    using UnityEngine;
    using UnityEngine.Localization.SmartFormat;

    /// <summary>
    /// This object contains every possibility/variable that a CustomEventSetup can have. 
    /// </summary>
    [CreateAssetMenu(fileName = "ButtonCustomEventSetup", menuName = "Data/BattleSceneSetups/Events/ButtonCustomEventSetup", order = 0)]
    public class ButtonCustomEventSetup : CustomEventSetup
    {
        /// <summary>
        /// Prefix of every localization key this class builds, for the name, description, lore,
        /// result and pressed texts.
        /// </summary>
        [Header("Event Button Data")]
        [SerializeField]
        private string eventID;

        //	----------------------------------------------------------------

        [HorizontalLine(2.0f, EColor.Black)]
        [Space(30.0f)]
        [Header("Event Sprite")]
        [SerializeField]
        private GameObject eventSpritesPrefab;
        /// <summary>
        /// When set, the spawned prefab must carry an EventSpritesSkeleton component, because it is
        /// fetched and used without a null check.
        /// </summary>
        [SerializeField]
        private bool enableAnimationSkeleton;
        [SerializeField]
        [ShowIf(nameof(enableAnimationSkeleton))]
        protected SkeletonDataAsset skeletonDataAsset;
        /// <summary>
        /// When set, the spawned prefab must carry an EventSpritesImage component.
        /// </summary>
        [SerializeField]
        private bool enableEventSprite;
        [SerializeField]
        [ShowIf(nameof(enableEventSprite))]
        private Sprite eventSprite;

        [HorizontalLine(2.0f, EColor.Black)]
        [SerializeField]
        private bool enableCustomStartingAnimationName;
        /// <summary>
        /// When the toggle is off, an empty string is passed to the skeleton instead of this name;
        /// the same holds for the after-starting name below.
        /// </summary>
        [SerializeField]
        [ShowIf(nameof(enableCustomStartingAnimationName)), SpineAnimation(dataField: nameof(skeletonDataAsset), includeNone: true)]
        private string customStartingAnimationName;
        [SerializeField]
        private bool enableAfterStartingAnimationAnimationName;
        [SerializeField]
        [ShowIf(nameof(enableAfterStartingAnimationAnimationName)), SpineAnimation(dataField: nameof(skeletonDataAsset), includeNone: true)]
        private string afterStartingAnimationAnimationName;

        [HorizontalLine(2.0f, EColor.Black)]
        [SerializeField]
        private bool enableCustomEventSpritesPosition;
        [SerializeField]
        [ShowIf(nameof(enableCustomEventSpritesPosition))]
        private Vector2 customEventSpritesPosition;

        //	----------------------------------------------------------------

        [HorizontalLine(2.0f, EColor.Black)]
        [Header("VFX")]
        [SerializeField]
        private EventGlowColorType eventGlowColorType;

        /// <summary>
        /// Glow lookup table searched by eventGlowColorType. Each entry uses the one-color
        /// constructor, so only MinGlowColor is filled, with alpha 0x9A. The Color32 values convert
        /// implicitly to Color.
        /// </summary>
        EventGlowColor[] eventGlowColors = new EventGlowColor[]
        {
            new EventGlowColor(EventGlowColorType.BLUE, new Color32(26, 0x7E, 249, 0x9A)),
            new EventGlowColor(EventGlowColorType.PURPLE, new Color32(173, 60, 243, 0x9A)),
            new EventGlowColor(EventGlowColorType.ORANGE, new Color32(0xFF, 130, 5, 0x9A)),
            new EventGlowColor(EventGlowColorType.RED, new Color32(202, 12, 69, 0x9A))
        };

        /// <summary>
        /// Size and position overrides are only stored here and exposed through the properties
        /// below; this class does not apply them.
        /// </summary>
        [SerializeField]
        private bool enableCustomGlowSize;
        [SerializeField]
        [ShowIf(nameof(enableCustomGlowSize))]
        private Vector2 customGlowSize;
        [SerializeField]
        private bool enableCustomGlowPosition;
        [SerializeField]
        [ShowIf(nameof(enableCustomGlowPosition))]
        private Vector2 customGlowPosition;

        [SerializeField]
        private bool enableCustomEffectsPrefab;
        [SerializeField] [ShowIf(nameof(enableCustomEffectsPrefab))]
        private GameObject customEffectsPrefab;

        //	----------------------------------------------------------------

        [HorizontalLine(2.0f, EColor.Black)]
        [Space(30.0f)]
        [Header("Text")]
        [SerializeField]
        private bool useSameEventDescriptionForAllButtons;
        /// <summary>
        /// Prepends the localized "AnyOptionEventDescriptionAppendStart" text and a newline to
        /// every pressed description.
        /// </summary>
        [SerializeField]
        private bool anyOptionAppendStart;
        /// <summary>
        /// Appends a newline and the localized "AnyOptionEventDescriptionAppendEnd" text to every
        /// pressed description.
        /// </summary>
        [SerializeField]
        private bool anyOptionAppendEnd;

        //	----------------------------------------------------------------

        [HorizontalLine(2.0f, EColor.Black)]
        [Space(30.0f)]
        [Header("Event Button Datas")]
        [SerializeField]
        protected EventButtonData[] eventButtonDatas;

        //	----------------------------------------------------------------

        [Header("Localization")]
        [SerializeField]
        private bool enableRussianLanguageCustomEventTextSize;
        [SerializeField]
        [ShowIf(nameof(enableRussianLanguageCustomEventTextSize))]
        private float russianLanguageCustomEventTextSize;

        //	Properties -----------------------------------------------------------------------------------

        public string EventName => ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(eventID + "_N");
        /// <summary>
        /// Same pattern with "_D", so "Cage" looks up "Cage_D".
        /// </summary>
        public string EventDescription => ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(eventID + "_D");

        public bool EnableCustomEventSpritesPosition => enableCustomEventSpritesPosition;
        public Vector2 CustomEventSpritesPosition => customEventSpritesPosition;

        public bool EnableCustomGlowSize => enableCustomGlowSize;
        public Vector2 CustomGlowSize => customGlowSize;
        public bool EnableCustomGlowPosition => enableCustomGlowPosition;
        public Vector2 CustomGlowPosition => customGlowPosition;

        public bool EnableRussianLanguageCustomEventTextSize => enableRussianLanguageCustomEventTextSize;
        public float RussianLanguageCustomEventTextSize => russianLanguageCustomEventTextSize;

        //	Methods -----------------------------------------------------------------------------------

        public GameObject SpawnEventSpritesGameObject(Transform eventSpriteGameObjectHolder)
        {
            // Stays null and is returned as null when no prefab is assigned.
            GameObject createdEventSpritesGameObject = null;
            if (eventSpritesPrefab != null)
            {
                //	Spawn event sprite.
                createdEventSpritesGameObject = ReferenceSingleton<PoolHandler>.Instance.GetObject(eventSpritesPrefab.name, eventSpriteGameObjectHolder);
                // A pool miss means no pool exists yet for this prefab's name, so one is added and
                // the request is repeated once.
                if (createdEventSpritesGameObject == null)
                {
                    ReferenceSingleton<PoolHandler>.Instance.AddPool(eventSpritesPrefab);
                    createdEventSpritesGameObject = ReferenceSingleton<PoolHandler>.Instance.GetObject(eventSpritesPrefab.name, eventSpriteGameObjectHolder);
                }

                if (enableAnimationSkeleton)
                {
                    EventSpritesSkeleton eventSpritesSkeleton = createdEventSpritesGameObject.GetComponent<EventSpritesSkeleton>();
                    // Toggled-off animation names are passed as empty strings.
                    eventSpritesSkeleton.Initialize(this, skeletonDataAsset, enableCustomStartingAnimationName ? customStartingAnimationName : "", enableAfterStartingAnimationAnimationName ? afterStartingAnimationAnimationName : "");
                    // The hook runs after Initialize, so an override such as the character idle
                    // animation is set after the skeleton has been prepared.
                    InitializeSpineAnimation(eventSpritesSkeleton);
                }

                //	Initialize event sprite.
                if (enableEventSprite)
                {
                    EventSpritesImage eventSpritesImage = createdEventSpritesGameObject.GetComponent<EventSpritesImage>();
                    eventSpritesImage.Initialize(eventSprite, this);
                }

                //	Initialize glow color.
                EventSpritesGlow eventSpritesGlow = createdEventSpritesGameObject.GetComponent<EventSpritesGlow>();
                // The glow is initialized on every spawn, whatever the toggles. The prefab
                // therefore always needs an EventSpritesGlow component.
                eventSpritesGlow.Initialize(GetEventGlowColor(), this);

                //	Instantiate custom effect.
                if (enableCustomEffectsPrefab)
                {
                    // Created with Instantiate as a child of the spawned object, not taken from
                    // the pool.
                    Instantiate(customEffectsPrefab, createdEventSpritesGameObject.transform);
                }
            }

            return createdEventSpritesGameObject;
        }

        /// <summary>
        /// Linear search of the glow table. It returns null when no entry matches, but each of the
        /// four enum values has an entry in the table.
        /// </summary>
        private EventGlowColor GetEventGlowColor()
        {
            for (int i = 0; i < eventGlowColors.Length; i++)
            {
                if (eventGlowColors[i].EventGlowColorType == eventGlowColorType)
                {
                    return eventGlowColors[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Empty by default; subclasses override it to drive the skeleton after it is initialized.
        /// </summary>
        protected virtual void InitializeSpineAnimation(EventSpritesSkeleton eventSpritesSkeleton) { }

        /// <summary>
        /// Virtual so subclasses can supply the button list some other way than the serialized
        /// array.
        /// </summary>
        public virtual EventButtonData[] GetEventButtonDatas()
        {
            return eventButtonDatas;
        }

        public string GetEventButtonLoreDescriptionID(int buttonIndex)
        {
            // buttonIndex is zero-based and keys are one-based: eventID "Cage" with index 0 gives
            // "CageOption1Lore".
            return eventID + string.Format("Option{0}Lore", buttonIndex + 1);
        }
        //	Result text method is declared in the EventAction scriptable object.
        public string GetEventButtonLoreDescriptionSuccessID(int buttonIndex)
        {
            // Same numbering, for example index 1 gives "CageOption2LoreSuccess".
            return eventID + string.Format("Option{0}LoreSuccess", buttonIndex + 1);
        }
        public string GetEventButtonLoreDescriptionFailureID(int buttonIndex)
        {
            return eventID + string.Format("Option{0}LoreFailure", buttonIndex + 1);
        }
        public string GetEventButtonResultDescriptionID(int buttonIndex)
        {
            // For example index 2 gives "CageOption3Result".
            return eventID + string.Format("Option{0}Result", buttonIndex + 1);
        }

        //	Pressed methods:

        public virtual string GetButtonPressedEventDescription(int buttonIndex)
        {
            // Built in three steps: the base text, an optional start append, and an optional end
            // append.
            string eventDescription = "";
            if (useSameEventDescriptionForAllButtons)
            {
                // The shared key ignores buttonIndex, so every button shows the same text.
                eventDescription = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(eventID + "AnyOptionEventDescription");
            }
            else
            {
                // Per-button key; for example "Cage" with index 0 looks up
                // "CageOption1EventDescription".
                eventDescription = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(eventID + string.Format("Option{0}EventDescription", buttonIndex + 1));
            }

            if (anyOptionAppendStart)
            {
                // With both appends on, the result is start text, newline, description, newline,
                // end text.
                eventDescription = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(eventID + "AnyOptionEventDescriptionAppendStart") + "\n" + eventDescription;
            }

            if (anyOptionAppendEnd)
            {
                eventDescription = eventDescription + "\n" + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(eventID + "AnyOptionEventDescriptionAppendEnd");
            }

            return eventDescription;
        }
        //	Result text method is declared in the EventAction scriptable object.
        public virtual string GetButtonPressedEventDescriptionSuccess(int buttonIndex)
        {
            // Virtual so subclasses can replace the per-button success text; the key follows the
            // same one-based numbering.
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(eventID + string.Format("Option{0}EventDescriptionSuccess", buttonIndex + 1));
        }
        public virtual string GetButtonPressedEventDescriptionFailure(int buttonIndex)
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(eventID + string.Format("Option{0}EventDescriptionFailure", buttonIndex + 1));
        }

        //	----------------------------------------------------------------

        public class EventGlowColor
        {
            /// <summary>
            /// Glow entry keyed by type. The one-color constructor leaves MaxGlowColor at its
            /// default value.
            /// </summary>
            public EventGlowColorType EventGlowColorType;
            public Color MinGlowColor;
            public Color MaxGlowColor;

            public EventGlowColor(EventGlowColorType EventGlowColorType, Color MinGlowColor, Color MaxGlowColor)
            {
                this.EventGlowColorType = EventGlowColorType;
                this.MinGlowColor = MinGlowColor;
                this.MaxGlowColor = MaxGlowColor;
            }
            public EventGlowColor(EventGlowColorType EventGlowColorType, Color MinGlowColor)
            {
                this.EventGlowColorType = EventGlowColorType;
                this.MinGlowColor = MinGlowColor;
            }
        }

        public enum EventGlowColorType
        {
            BLUE,
            PURPLE,
            ORANGE,
            RED
        }
    }

    /// <summary>
    /// Per-button entry serialized inside the event setup. It forwards enable and text queries to
    /// its EventAction.
    /// </summary>
    [System.Serializable]
    public class EventButtonData
    {
        public EventAction eventAction;
        [SerializeField]
        private bool disableResultText;

        [SerializeField]
        private bool enableCustomEventButtonDataIDIndex;
        /// <summary>
        /// When enabled, GetEventButtonDataIDIndex returns this fixed index instead of the button's
        /// own index.
        /// </summary>
        [SerializeField]
        [ShowIf(nameof(enableCustomEventButtonDataIDIndex))]
        [AllowNesting]
        private int eventButtonDataIDIndex;

        [SerializeField]
        protected bool ignoreFirstButtonClickLogicAndUpdateEventDescriptionAndButtons;
        [SerializeField]
        [ShowIf(nameof(ignoreFirstButtonClickLogicAndUpdateEventDescriptionAndButtons))]
        [AllowNesting]
        bool instantlyUpdate = true;

        /// <summary>
        /// Not serialized. Both IDs must be set through SetLoreTextID and SetResultTextID before
        /// any text getter runs.
        /// </summary>
        string loreTextID;
        string resultTextID;

        public bool IgnoreFirstButtonClickLogicAndUpdateEventDescriptionAndButtons => ignoreFirstButtonClickLogicAndUpdateEventDescriptionAndButtons;
        public bool InstantlyUpdate => instantlyUpdate;

        public void SetLoreTextID(string loreTextID)
        {
            this.loreTextID = loreTextID;
        }

        public void SetResultTextID(string resultTextID)
        {
            this.resultTextID = resultTextID;
        }

        public bool IsEventButtonEnabled()
        {
            return eventAction.IsEventButtonEnabled();
        }

        public string GetEventButtonLoreText()
        {
            // Priority order: result text shown as lore, then the action's custom lore text, then
            // the plain localized lore ID.
            if (eventAction.UseResultTextOnLoreTextAndDisableResultText)
            {
                return GetEventButtonResultTextFinal();
            }
            else if (eventAction.EnableCustomEventButtonLoreText)
            {
                return eventAction.GetEventButtonLoreText(loreTextID);
            }
            else
            {
                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(loreTextID);
            }
        }

        public string GetEventButtonResultText()
        {
            // Returns empty when disabled locally, or when the action moves its result text into
            // the lore slot.
            if (disableResultText || eventAction.UseResultTextOnLoreTextAndDisableResultText)
            {
                return "";
            }
            else
            {
                return GetEventButtonResultTextFinal();
            }
        }

        public string GetEventButtonResultTextFinal()
        {
            // Called directly by the lore getter too, so the result text can appear there even
            // when GetEventButtonResultText returns empty.
            if (eventAction.EnableCustomEventButtonResultText)
            {
                return eventAction.GetEventButtonResultText(resultTextID);
            }
            else
            {
                return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(resultTextID);
            }
        }

        /// <summary>
        /// For example, with the custom index enabled and set to 0, every button using this data
        /// resolves to index 0.
        /// </summary>
        public int GetEventButtonDataIDIndex(int buttonIndex)
        {
            if (enableCustomEventButtonDataIDIndex)
            {
                return eventButtonDataIDIndex;
            }
            else
            {
                return buttonIndex;
            }
        }
    }
}
