/*
 * Holds the configuration for one kind of battle action and turns it into player-facing text, tags
 * and sounds. Text comes from the localization manager by keys built from actionID, with suffix _N
 * for the name and _D for the description. GetActionDescription then layers on amount formatting,
 * status lines such as locked or unforgeable, an optional in-battle preview and an exhaust line,
 * in that order. GetTags and the timeless and refreshed lines read the battle handler's currently
 * described action instance, so their output depends on scene and battle state at call time. The
 * SFX methods keep FMOD event instances in fields, so loopable and parameter sounds must be
 * started before they are stopped, changed or released.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FMOD.Studio;
using FMODUnity;
using GalreNia.Variables;
using NaughtyAttributes;
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Localization.PropertyVariants.TrackedProperties;
using UnityEngine.Localization.SmartFormat;
using UnityEngine.UI;

namespace Astrea
{
    /// <summary>
    /// The editor menu creates instances as assets; the constructor supplies defaults so every list
    /// and array starts empty rather than null.
    /// </summary>
    [CreateAssetMenu(fileName = "BaseBattleActionData", menuName = "Data/Battle/Battle Actions/BaseBattleActionData/Default", order = 0)]
    public class BaseBattleActionData : VFXSpawner
    {
        [field: Header("Battle Action Data")]
        [field: HorizontalLine(2, EColor.Black)]
        [field: ShowAssetPreview(64, 64)]
        public Sprite ActionSprite;

        /// <summary>
        /// Base localization key: ActionIDName appends _N and the default description key appends
        /// _D, so an actionID of Strike reads Strike_N and Strike_D.
        /// </summary>
        [SerializeField] private string actionID;

        /// <summary>
        /// Each enable flag pairs with the string below it. ShowIf reveals that string in the
        /// inspector only when the flag is on, and the flag decides whether the custom key replaces
        /// the default one.
        /// </summary>
        [SerializeField] private bool enableCustomActionIDDescription;
        [SerializeField, ShowIf("enableCustomActionIDDescription")] private string customActionIDDescription;
        [SerializeField] private bool enableCustomActionIDNameForDescription;
        [SerializeField, ShowIf("enableCustomActionIDNameForDescription")] private string customActionIDNameForDescription;

        public string ActionID => actionID;
        private string actionIDName => actionID + "_N";
        public string ActionIDName => actionIDName;
        /// <summary>
        /// Resolved on every read through GetActionID, so it follows the custom-description flag.
        /// </summary>
        public string ActionIDDescription => GetActionID();

        /// <summary>
        /// disableTargetOnName suppresses the target-name template that GetActionName otherwise
        /// wraps around the name.
        /// </summary>
        [Header("Name")]
        [SerializeField] private bool disableTargetOnName;

        /// <summary>
        /// When on, GetActionName delegates entirely to customBattleActionName and skips the
        /// locked, unforgeable and target wrappers.
        /// </summary>
        [SerializeField] private bool enableCustomName;
        [field: ShowIf("enableCustomName")] public CustomBattleActionName customBattleActionName;

        [Header("Description")]
        [field: HorizontalLine(2, EColor.Black)]

        [SerializeField] private bool enableCustomDescription;
        /// <summary>
        /// When enableCustomDescription is on, the amount text goes to this object instead of the
        /// localized template. The status lines, preview and exhaust line are still appended
        /// afterwards.
        /// </summary>
        [field: ShowIf("enableCustomDescription")] public CustomBattleActionDescription customBattleActionDescription;
        public bool EnableCustomDescription => enableCustomDescription;

        /// <summary>
        /// Gates the preview appended by CheckGetDescriptionWithPurifyPreview; previewDescription
        /// supplies its amounts and previewDescriptionType picks its template.
        /// </summary>
        [SerializeField] private bool actionWithPreviewDescription;

        [SerializeField, ShowIf("actionWithPreviewDescription")] private PreviewDescription previewDescription;
        /// <summary>
        /// NORMAL types format one Purify or Corrupt line, and TIMES types wrap that line in an
        /// X-times template with a repeat count. OTHERACTION borrows another action's text, and
        /// CUSTOM lets previewDescription build the text.
        /// </summary>
        public enum PreviewDescriptionType
        {
            NORMALPURIFY,
            NORMALCORRUPT,
            TIMESPURIFY,
            TIMESCORRUPTION,
            OTHERACTION,
            CUSTOM
        }

        [SerializeField, ShowIf("actionWithPreviewDescription")] private PreviewDescriptionType previewDescriptionType;
        /// <summary>
        /// When off, the preview is also hidden in the reward and map states. It is hidden in the
        /// unlockables state and outside the battle scene regardless of this flag.
        /// </summary>
        [SerializeField, ShowIf("actionWithPreviewDescription")] private bool showPreviewDescriptionEvenOutsideOfBattles;

        [SerializeField, ShowIf("otherActionPreviewDescriptionType")] private BattleAction otherAction;
        [SerializeField, ShowIf("otherActionPreviewDescriptionType")] private bool applyEffectOnAnyTarget;
        /// <summary>
        /// Serves as the ShowIf condition, so otherAction and applyEffectOnAnyTarget appear only
        /// for the OTHERACTION preview type.
        /// </summary>
        private bool otherActionPreviewDescriptionType => previewDescriptionType == PreviewDescriptionType.OTHERACTION;

        [Header("Misc")]
        [field: HorizontalLine(2, EColor.Black)]
        [SerializeField] bool enableColorReference;
        /// <summary>
        /// Only one of ActionColor and colorReference is shown, depending on enableColorReference;
        /// EnableColorReference exposes which one applies.
        /// </summary>
        [HideIf("enableColorReference"), AllowNesting] public Color ActionColor;
        [ShowIf("enableColorReference"), AllowNesting] public ColorReference colorReference;
        public bool ApplyColorToActionIcon;

        [SerializeField] private List<BattleActionInteractionEnum> battleActionInteractionEnums;
        public bool EnableColorReference => enableColorReference;
        public List<BattleActionInteractionEnum> BattleActionInteractionEnums => battleActionInteractionEnums;

        public bool HasBattleActionInteractionEnum(BattleActionInteractionEnum battleActionInteractionEnum)
        {
            // CORRUPT is also reported when it is absent from the list, if this action is not
            // affected by empower and the omen handler's NadirRingOmenActive is true. Every other
            // query is a plain list lookup.
            if (battleActionInteractionEnum == BattleActionInteractionEnum.CORRUPT && notAffectedByEmpower && ReferenceSingleton<CellariusOmensHandler>.Instance.NadirRingOmenActive) return true;
            return battleActionInteractionEnums.Contains(battleActionInteractionEnum);
        }

        /// <summary>
        /// Not serialized, so its contents come only from the constructor: CORRUPT and MANDATORY.
        /// </summary>
        private List<BattleActionInteractionEnum> mandatoryBattleActionInteractionEnums;

        /// <summary>
        /// True when any configured interaction is in the mandatory set; an empty list gives false.
        /// Unlike HasBattleActionInteractionEnum it ignores the omen rule, so a CORRUPT granted
        /// only by the omen is not counted here.
        /// </summary>
        public bool HasMandatoryBattleActionInteractionEnum()
        {
            for (int i = 0; i < battleActionInteractionEnums.Count; i++)
            {
                if (mandatoryBattleActionInteractionEnums.Contains(battleActionInteractionEnums[i])) return true;
            }
            return false;
        }

        [Header("Tags")]
        [field: SerializeField] private ActionFaceForDescription[] actionFaceForDescriptions;
        public ActionFaceForDescription[] ActionFaceForDescriptions => actionFaceForDescriptions;

        [SerializeField] private Effect[] effects;
        public Effect[] Effects => effects;

        /// <summary>
        /// Base tag set; GetTags starts from it and adds or removes the locked, unforgeable,
        /// timeless and refreshed tags on each call.
        /// </summary>
        [SerializeField] private Tag[] tags;

        [SerializeField] private bool showEffectsAndTagsBeforeActionFaceForDescriptions;
        public bool ShowEffectsAndTagsBeforeActionFaceForDescriptions => showEffectsAndTagsBeforeActionFaceForDescriptions;

        [SerializeField] private bool showTagsBeforeEffectsForDescriptions;
        public bool ShowTagsBeforeEffectsForDescriptions => showTagsBeforeEffectsForDescriptions;

        [SerializeField] private bool tintEffectsAndTagsBeforeActionFaceForDescriptions;
        public bool TintEffectsAndTagsBeforeActionFaceForDescriptions => tintEffectsAndTagsBeforeActionFaceForDescriptions;

        [SerializeField] private Tag[] afterAllTagsTags;
        public Tag[] AfterAllTagsTags => afterAllTagsTags;

        /// <summary>
        /// notAffectedByDoom and notAffectedByEmpower each add a description line, and both
        /// together use one combined key. notAffectedByEmpower also feeds the omen rule in
        /// HasBattleActionInteractionEnum.
        /// </summary>
        [Header("Doom Empower Modifier")]
        [SerializeField] private bool notAffectedByDoom;
        public bool NotAffectedByEmpower => notAffectedByEmpower;
        [SerializeField] private bool notAffectedByEmpower;

        [Header("SFX")]
        [field: HorizontalLine(2, EColor.Black)]
        [field: SerializeField] public bool EnableSFX;
        [SerializeField, ShowIf("EnableSFX")] private EventReference actionSFX;

        [field: SerializeField] public bool EnableSecondSFX;
        [SerializeField, ShowIf("EnableSecondSFX")] private EventReference actionSecondSFX;

        [field: SerializeField] public bool EnableLoopableSFX;
        [SerializeField, ShowIf("EnableLoopableSFX")] private EventReference actionLoopableSFX;
        /// <summary>
        /// Holds the playing loop so StopLoopableSFX acts on the same instance; it is passed by ref
        /// so SFXHandler can assign it.
        /// </summary>
        private EventInstance loopableEventInstance;

        [field: SerializeField] public bool EnableSFXWithParameter;
        [SerializeField, ShowIf("EnableSFXWithParameter")] private EventReference SFXWithParameter;

        [Header("Debug")]
        [SerializeField] private bool dontShowOnDebugList;
        public bool DontShowOnDebugList => dontShowOnDebugList;

        /// <summary>
        /// Only the most recent PlaySFXWithParameter instance is kept here, and SetSFXWithParameter
        /// adjusts and releases that one.
        /// </summary>
        private EventInstance sfxWithParameterEventInstance;

        /// <summary>
        /// Set by SetupModdedBaseBattleActionData. While true, names come from the battle action's
        /// object name and moddedDescription replaces the localized description template.
        /// </summary>
        private bool modded;
        private string moddedDescription;

        #region Customize DiceFace Strings

        /// <summary>
        /// Builds the display name in layers. It starts from the localized _N name, then adds the
        /// target template when the target data has a name ID and disableTargetOnName is off. The
        /// locked or unforgeable template then wraps the result. Locked wins over unforgeable, and
        /// each is suppressed by its DontAdd flag on the battle action, in which case only the
        /// target step runs. Modded and custom-name actions return early.
        /// </summary>
        public string GetActionName(BattleAction battleAction)
        {
            if (modded) return battleAction.name;
            if (enableCustomName) return customBattleActionName.GetActionName(battleAction);
            string actionName = GetLocalizedString(actionIDName);
            if (battleAction.Locked && !battleAction.DontAddLockedToName)
            {
                if (battleAction.TargetData && !disableTargetOnName && battleAction.TargetData.EnableTargetNameID)
                {
                    // Smart.Format inserts the current name as argument 0 of the target template,
                    // so the locked or unforgeable wrapper applied next also encloses the target
                    // text.
                    actionName = Smart.Format(GetLocalizedString(battleAction.TargetData.TargetNameID), actionName);
                }
                actionName = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedLockedAction(), actionName);
            }
            else if (battleAction.NonForgeable && !battleAction.DontAddUnforgeableToName)
            {
                if (battleAction.TargetData && !disableTargetOnName && battleAction.TargetData.EnableTargetNameID)
                {
                    actionName = Smart.Format(GetLocalizedString(battleAction.TargetData.TargetNameID), actionName);
                }
                actionName = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedUnforgeable(), actionName);
            }
            else
            {
                if (battleAction.TargetData && !disableTargetOnName && battleAction.TargetData.EnableTargetNameID)
                {
                    actionName = Smart.Format(GetLocalizedString(battleAction.TargetData.TargetNameID), actionName);
                }
            }
            return actionName;
        }

        /// <summary>
        /// Returns a key, not text: the custom key when enabled, otherwise actionID plus _D.
        /// </summary>
        public string GetActionID()
        {
            if (enableCustomActionIDDescription) return customActionIDDescription;
            return actionID + "_D";
        }

        /// <summary>
        /// Returns localized text from the custom name key when enabled, or from the _N key
        /// otherwise. Unlike GetActionName it adds no locked, unforgeable or target wrappers and
        /// ignores the modded flag.
        /// </summary>
        public string GetActionNameForDescription()
        {
            string id = "";
            if (enableCustomActionIDNameForDescription)
            {
                id = customActionIDNameForDescription;
            }
            else
            {
                id = actionIDName;
            }
            return GetLocalizedString(id);
        }

        /// <summary>
        /// Builds the amount-formatted base text, passes it through GetDescriptionWithModifications
        /// for status lines and wrappers, then appends the preview and the exhaust line. A zero or
        /// negative bonus takes the plain-amount path, which is also where an amount of -1 becomes
        /// the localized X.
        /// </summary>
        public virtual string GetActionDescription(int amount, int bonusAmount, BattleAction battleAction, bool addTimelessTag, Dice dice = null, DiceFace diceFace = null, bool noRefreshedActionDescription = true, bool forgeDiceFace = false)
        {
            string description = "";
            if (bonusAmount > 0)
            {
                description = GetDescriptionWithBonusAmount(amount, bonusAmount, battleAction);
                description = GetDescriptionWithModifications(description, battleAction, addTimelessTag, diceFace, noRefreshedActionDescription, dice, forgeDiceFace);
                // The preview receives the same combined amount string, so its numbers match the
                // text above.
                description += CheckGetDescriptionWithPurifyPreview(GetAmountModifiedString(amount, bonusAmount), battleAction);
            }
            else
            {
                description = GetAmountDescriptionNoBonusAmount(amount, battleAction);
                description = GetDescriptionWithModifications(description, battleAction, addTimelessTag, diceFace, noRefreshedActionDescription, dice, forgeDiceFace);
                description += CheckGetDescriptionWithPurifyPreview(amount.ToString(), battleAction);
            }
            return description + GetOncePerBattleDescription(battleAction);
        }

        private string GetDescriptionWithBonusAmount(int amount, int bonusAmount, BattleAction battleAction)
        {
            if (enableCustomDescription)
            {
                return customBattleActionDescription.GetActionDescription(GetAmountModifiedString(amount, bonusAmount), battleAction);
            }
            return Smart.Format(GetLocalizedActionDescription(), GetAmountModifiedString(amount, bonusAmount));
        }

        /// <summary>
        /// Appends status lines in a fixed order, each on its own line: draw-pool, doom/empower,
        /// locked, unforgeable, refreshed, then timeless. The refreshed line is added only when
        /// noRefreshedActionDescription is false. Afterwards the whole text may be wrapped in a
        /// reroll or convert template with its first letter lowercased. If both match, the convert
        /// template encloses the reroll one.
        /// </summary>
        private string GetDescriptionWithModifications(string description, BattleAction battleAction, bool addTimelessTag, DiceFace diceFace, bool noRefreshedActionDescription, Dice dice, bool forgeDiceFace)
        {
            description += GetToDrawPoolOnDisposeActionDescription(battleAction);
            description += GetNotAffectedByDoomOrEmpowerDescription(battleAction);
            description += GetLockedActionDescription(battleAction);
            description += GetUnforgeableActionDescription(battleAction);
            if (!noRefreshedActionDescription)
            {
                description += GetRefreshedActionDescription();
            }
            if (addTimelessTag)
            {
                // The accumulated description is passed in so the timeless line is skipped when
                // that text already appears, for example from the localized template.
                description += GetTimelessActionDescription(description, dice, battleAction.Timeless, forgeDiceFace);
            }

            if (diceFace != null)
            {
                if (diceFace.BattleAction is RerollAction)
                {
                    description = RerollAtLeastOneDieFormattedDescription(description);
                }
                // The match is on the face's action object name, so any action whose name contains
                // Convert or Expertise gets the convert-at-least-one-die wrapper.
                if (diceFace.BattleAction.name.Contains("Convert") || diceFace.BattleAction.name.Contains("Expertise"))
                {
                    description = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("ConvertAtLeastOneDie"), description.LowercaseFirst());
                }
            }
            return description;
        }

        /// <summary>
        /// Source template for the non-custom paths; modded actions use the supplied text in place
        /// of the localized _D string.
        /// </summary>
        protected string GetLocalizedActionDescription()
        {
            if (modded) return moddedDescription;
            return GetLocalizedString(ActionIDDescription);
        }

        /// <summary>
        /// Returns total(base+bonus) when the bonus is positive, else just the amount: 3 and 2 give
        /// 5(3+2), while 4 and 0 give 4.
        /// </summary>
        protected string GetAmountModifiedString(int amount, int bonusAmount)
        {
            if (bonusAmount > 0)
            {
                return string.Format("{0}({1}+{2})", amount + bonusAmount, amount, bonusAmount);
            }
            return amount.ToString();
        }

        private string GetAmountDescriptionNoBonusAmount(int amount, BattleAction battleAction)
        {
            if (enableCustomDescription)
            {
                return customBattleActionDescription.GetActionDescription(amount.ToString(), battleAction);
            }
            string description = GetLocalizedActionDescription();
            // An amount of -1 marks an unspecified value. If the template has a {0 placeholder, it
            // is formatted with 99999 and that number is then replaced by the localized X, so Deal
            // {0} damage becomes Deal X damage. A template without a placeholder is returned
            // unformatted.
            if (amount == -1)
            {
                if (description.Contains("{0"))
                {
                    description = Smart.Format(description, 99999);
                    description = description.Replace("99999", ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedX());
                }
                return description;
            }
            else
            {
                return Smart.Format(description, amount);
            }
        }

        /// <summary>
        /// Returns empty unless the preview flag is on, the battle scene is loaded and the state is
        /// not the unlockables state. With showPreviewDescriptionEvenOutsideOfBattles off, the
        /// reward and map states also return empty. Otherwise the type-specific text is placed into
        /// the localized preview template on a new line.
        /// </summary>
        private string CheckGetDescriptionWithPurifyPreview(string amountModified, BattleAction battleAction)
        {
            if (!actionWithPreviewDescription) return "";
            if (GameScenesUtils.IsBattleScene())
            {
                if (ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.PlayerUnlockablesState)
                {
                    return "";
                }
                else if (!showPreviewDescriptionEvenOutsideOfBattles)
                {
                    if (ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.PlayerRewardState || ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.MapState)
                    {
                        return "";
                    }
                }
            }
            else
            {
                return "";
            }
            string previewDescriptionString = "";
            if (previewDescriptionType == PreviewDescriptionType.NORMALPURIFY)
            {
                previewDescriptionString = Smart.Format(GetLocalizedString("Purify_D"), previewDescription.GetPreviewAmount(amountModified, battleAction));
            }
            // This is a plain if rather than else if. When the type is NORMALPURIFY, this test and
            // every later one fail, so the purify text set above is kept.
            if (previewDescriptionType == PreviewDescriptionType.NORMALCORRUPT)
            {
                previewDescriptionString = Smart.Format(GetLocalizedString("Corrupt_D"), previewDescription.GetPreviewAmount(amountModified, battleAction));
            }
            else if (previewDescriptionType == PreviewDescriptionType.TIMESPURIFY)
            {
                // The X-times template takes the purify line at the given amount as argument 0 and
                // the count from GetTimesPreviewAmount as argument 1. RemoveLast is then applied
                // to the formatted result.
                previewDescriptionString = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedXTimes(), Smart.Format(GetLocalizedString("Purify_D"), amountModified), previewDescription.GetTimesPreviewAmount(amountModified, battleAction)).RemoveLast();
            }
            else if (previewDescriptionType == PreviewDescriptionType.TIMESCORRUPTION)
            {
                previewDescriptionString = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedXTimes(), Smart.Format(GetLocalizedString("Corrupt_D"), amountModified), previewDescription.GetTimesPreviewAmount(amountModified, battleAction)).RemoveLast();
            }
            else if (previewDescriptionType == PreviewDescriptionType.OTHERACTION)
            {
                // With applyEffectOnAnyTarget on, the preview names the other action inside the
                // apply-effect template. Otherwise it shows the other action's own description at
                // the preview amount.
                if (applyEffectOnAnyTarget)
                {
                    previewDescriptionString = Smart.Format(GetLocalizedString("ApplyEffectPreview"), previewDescription.GetPreviewAmount(amountModified, battleAction), otherAction.GetActionNameForDescription());
                }
                else
                {
                    previewDescriptionString = otherAction.GetActionDescription(previewDescription.GetPreviewAmount(amountModified, battleAction)).RemoveLast();
                }
            }
            else if (previewDescriptionType == PreviewDescriptionType.CUSTOM)
            {
                previewDescriptionString = previewDescription.GetCustomPreviewDescription(amountModified, battleAction);
            }
            // string.Format is used here, so the localized preview template must use
            // composite-format braces; any other unescaped brace makes string.Format throw.
            return string.Format("\n" + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedPreviewDescription(), previewDescriptionString);
        }

        /// <summary>
        /// Shortcut with no bonus, no timeless handling, no dice or face, and forgeDiceFace false;
        /// passing -1 here gives the X form.
        /// </summary>
        public virtual string GetActionDescription(int amount, BattleAction battleAction, bool noRefreshedActionDescription = true)
        {
            return GetActionDescription(amount, 0, battleAction, false, null, null, noRefreshedActionDescription);
        }

        /// <summary>
        /// For once-per-battle actions, adds the localized Exhaust_N name followed by a period on
        /// its own line.
        /// </summary>
        private string GetOncePerBattleDescription(BattleAction battleAction)
        {
            string result = "";
            if (battleAction.OncePerBattle)
            {
                result = "\n" + GetLocalizedString("Exhaust_N") + ".";
            }
            return result;
        }

        /// <summary>
        /// Picks one key: the combined key when both flags are set, otherwise the single matching
        /// one. Nothing is added when neither flag is set.
        /// </summary>
        private string GetNotAffectedByDoomOrEmpowerDescription(BattleAction battleAction)
        {
            string notAffectedByDoomEmpowerString = "";
            if (notAffectedByDoom && notAffectedByEmpower)
            {
                notAffectedByDoomEmpowerString = "NotAffectedByDoomEmpower";
            }
            else if (notAffectedByDoom)
            {
                notAffectedByDoomEmpowerString = "NotAffectedByDoom";
            }
            else if (notAffectedByEmpower)
            {
                notAffectedByDoomEmpowerString = "NotAffectedByEmpower";
            }
            if (notAffectedByDoomEmpowerString != "")
            {
                return "\n" + GetLocalizedString(notAffectedByDoomEmpowerString);
            }
            return "";
        }

        private string GetUnforgeableActionDescription(BattleAction battleAction)
        {
            if (battleAction.NonForgeable)
            {
                // Wraps the unforgeable keyword in the dot-at-the-end template; the locked line
                // below does the same with the locked tag name.
                string unforgeableString = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDotAtTheEndFormat(), ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedUnforgeableKeyword());
                return "\n" + unforgeableString;
            }
            return "";
        }

        private string GetLockedActionDescription(BattleAction battleAction)
        {
            if (battleAction.Locked)
            {
                string lockedString = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDotAtTheEndFormat(), ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedLockedTagName());
                return "\n" + lockedString;
            }
            return "";
        }

        private string GetToDrawPoolOnDisposeActionDescription(BattleAction battleAction)
        {
            if (battleAction.ToDrawPoolOnDisposeAction)
            {
                return "\n" + GetLocalizedString("ToDrawPoolOnDisposeAction");
            }
            return "";
        }

        /// <summary>
        /// A timeless action on a face being forged always gets the line. In battle, the line is
        /// also added when the described instance is not a companion's and has discard disabled,
        /// even if the action itself is not timeless. Otherwise only timeless actions on PlayerDice
        /// get it, and null or other dice get nothing.
        /// </summary>
        private string GetTimelessActionDescription(string description, Dice dice, bool timeless, bool forgeDiceFace)
        {
            // This local helper reads the outer description, so the line is not added a second
            // time when the text already holds it.
            string GetTimelessActionDescription()
            {
                string timelessString = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDotAtTheEndFormat(), GetLocalizedString("Timeless_N"));
                if (!description.Contains(timelessString))
                {
                    return "\n" + timelessString;
                }
                return "";
            }
            if (timeless && forgeDiceFace) return GetTimelessActionDescription();


            if (GameScenesUtils.IsBattleScene())
            {
                BattleHandler battleHandler = ReferenceSingleton<BattleHandler>.Instance;
                if (battleHandler.ActionDescriptionActionInstance != null)
                {
                    if (battleHandler.ActionDescriptionActionInstance.DiceOwnerEnum != DiceOwnerEnum.COMPANION && battleHandler.ActionDescriptionActionInstance.DisableDiscard)
                    {
                        return GetTimelessActionDescription();
                    }
                }
            }
            if (timeless && dice != null && dice is PlayerDice)
            {
                return GetTimelessActionDescription();
            }
            return "";
        }

        /// <summary>
        /// Adds the refresh line only in battle, when the described instance is a rune whose index
        /// is in the player's refreshed rune list; the same test adds RefreshedTag in GetTags.
        /// </summary>
        private string GetRefreshedActionDescription()
        {
            if (GameScenesUtils.IsBattleScene() && ReferenceSingleton<BattleHandler>.Instance.ActionDescriptionActionInstance != null && ReferenceSingleton<BattleHandler>.Instance.ActionDescriptionActionInstance is RuneInstance)
            {
                RuneInstance rune = ReferenceSingleton<BattleHandler>.Instance.ActionDescriptionActionInstance as RuneInstance;
                if (ReferenceSingleton<BattleHandler>.Instance.PlayerCurrentRunes.refreshedRuneIndexes.Contains(rune.Rune.index))
                {
                    string refreshString = Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedDotAtTheEndFormat(), GetLocalizedString("Refresh_N"));
                    return "\n" + refreshString;
                }
            }
            return "";
        }

        /// <summary>
        /// Lowercasing the first letter lets the text read as a clause inside the reroll template.
        /// </summary>
        private string RerollAtLeastOneDieFormattedDescription(string description)
        {
            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("RerollAtLeastOneDie"), description.LowercaseFirst());
        }
        #endregion

        #region Tags
        /// <summary>
        /// Locked and unforgeable tags are added from battleAction when one is given. In battle
        /// with a described instance and addTimelessTag set, a configured timeless tag is removed
        /// for companion or rune instances. A timeless tag is added for non-companion instances
        /// with discard disabled. In every other case, a configured timeless tag is kept only when
        /// dice is non-null and not a CompanionDice.
        /// </summary>
        public Tag[] GetTags(bool addTimelessTag = false, Dice dice = null, BattleAction battleAction = null)
        {
            // Edits go to localTags and the tags array is only read, so the asset's configured set
            // stays as it is between calls.
            List<Tag> localTags = tags.DuplicateAsList();

            if (battleAction != null)
            {
                if (battleAction.Locked)
                {
                    localTags.Add(ReferenceSingleton<AssetsReference>.Instance.LockedTag);
                }
                if (battleAction.NonForgeable)
                {
                    localTags.Add((Tag)ReferenceSingleton<AssetsReference>.Instance.UnforgeableTag);
                }
            }
            Tag timelessTag = ReferenceSingleton<AssetsReference>.Instance.TimelessTag;
            if (addTimelessTag)
            {
                if (GameScenesUtils.IsBattleScene())
                {
                    BattleHandler battleHandler = ReferenceSingleton<BattleHandler>.Instance;
                    if (battleHandler.ActionDescriptionActionInstance != null)
                    {
                        // This checks the configured tags, not localTags, to choose between
                        // removing an existing timeless tag and adding one.
                        if (tags.Contains(timelessTag))
                        {
                            if (battleHandler.ActionDescriptionActionInstance.DiceOwnerEnum == DiceOwnerEnum.COMPANION || battleHandler.ActionDescriptionActionInstance is RuneInstance)
                            {
                                localTags.Remove(timelessTag);
                            }
                        }
                        else
                        {
                            if (!tags.Contains(timelessTag) && battleHandler.ActionDescriptionActionInstance.DiceOwnerEnum != DiceOwnerEnum.COMPANION && battleHandler.ActionDescriptionActionInstance.DisableDiscard)
                            {
                                localTags.Add(timelessTag);
                            }
                        }
                        if (battleHandler.ActionDescriptionActionInstance is RuneInstance)
                        {
                            RuneInstance rune = battleHandler.ActionDescriptionActionInstance as RuneInstance;
                            if (battleHandler.PlayerCurrentRunes.refreshedRuneIndexes.Contains(rune.Rune.index))
                            {
                                localTags.Add(ReferenceSingleton<BattleHandler>.Instance.RefreshedTag);
                            }
                        }
                    }
                    else if (tags.Contains(timelessTag))
                    {
                        if (dice != null && dice is CompanionDice)
                        {
                            localTags.Remove(timelessTag);
                        }
                        else if (dice == null)
                        {
                            localTags.Remove(timelessTag);
                        }
                    }
                }
                else if (tags.Contains(timelessTag))
                {
                    if (dice != null && dice is CompanionDice)
                    {
                        localTags.Remove(timelessTag);
                    }
                    else if (dice == null)
                    {
                        localTags.Remove(timelessTag);
                    }
                }
            }
            else if (tags.Contains(timelessTag))
            {
                if (dice != null && dice is CompanionDice)
                {
                    localTags.Remove(timelessTag);
                }
                else if (dice == null)
                {
                    localTags.Remove(timelessTag);
                }
            }
            return localTags.ToArray();
        }
        #endregion

        #region SFX
        public void PlaySFX()
        {
            if (EnableSFX) ReferenceSingleton<SFXHandler>.Instance.PlaySFX(actionSFX);
        }

        public void PlaySecondSFX()
        {
            if (EnableSecondSFX) ReferenceSingleton<SFXHandler>.Instance.PlaySFX(actionSecondSFX);
        }

        public void PlayLoopableSFX()
        {
            // The field is passed by ref so the handler's instance is stored here, where the
            // matching StopLoopableSFX call can reach it.
            if (EnableLoopableSFX) ReferenceSingleton<SFXHandler>.Instance.PlayLoopableSFX(ref loopableEventInstance, actionLoopableSFX);
        }

        public void StopLoopableSFX()
        {
            if (EnableLoopableSFX) ReferenceSingleton<SFXHandler>.Instance.StopSFX(ref loopableEventInstance);
        }

        public void PlaySFXWithParameter(string parameter, int value)
        {
            if (EnableSFXWithParameter)
            {
                // Each call creates a new instance and overwrites the field, so
                // SetSFXWithParameter only reaches the latest one; the parameter is set right
                // after start.
                sfxWithParameterEventInstance = FMODUnity.RuntimeManager.CreateInstance(SFXWithParameter);
                sfxWithParameterEventInstance.start();
                sfxWithParameterEventInstance.setParameterByName(parameter, value);
            }
        }

        /// <summary>
        /// Updates the latest parameter instance. With release true, FMOD marks the instance for
        /// release and destroys it once playback stops, so release belongs on the final update.
        /// </summary>
        public void SetSFXWithParameter(string parameter, int value, bool release)
        {
            if (EnableSFXWithParameter)
            {
                sfxWithParameterEventInstance.setParameterByName(parameter, value);
                if (release)
                {
                    sfxWithParameterEventInstance.release();
                }
            }
        }
        #endregion

        /// <summary>
        /// Every text lookup goes through the LocalizationManager singleton, so it must be
        /// available whenever names or descriptions are built.
        /// </summary>
        private string GetLocalizedString(string id)
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id);
        }

        /// <summary>
        /// Names then come from the battle action's object name and the description template
        /// becomes moddedDescription. The interaction is appended to the configured list without a
        /// duplicate check.
        /// </summary>
        public void SetupModdedBaseBattleActionData(string moddedDescription, BattleActionInteractionEnum battleActionInteractionEnum)
        {
            modded = true;
            this.moddedDescription = moddedDescription;
            battleActionInteractionEnums.Add(battleActionInteractionEnum);
        }

        /// <summary>
        /// Sets defaults: a white colour, empty lists and arrays, and the fixed mandatory set.
        /// Unity's serialization replaces the saved fields with inspector values after
        /// construction, but the unserialized mandatory list keeps these values.
        /// </summary>
        public BaseBattleActionData()
        {
            ActionColor = Color.white;
            battleActionInteractionEnums = new List<BattleActionInteractionEnum>();
            mandatoryBattleActionInteractionEnums = new List<BattleActionInteractionEnum>() { BattleActionInteractionEnum.CORRUPT, BattleActionInteractionEnum.MANDATORY };
            actionFaceForDescriptions = new ActionFaceForDescription[0];
            effects = new Effect[0];
            tags = new Tag[0];
            afterAllTagsTags = new Tag[0];
        }
    }
}
