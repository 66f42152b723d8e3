using System;
using System.Collections.Generic;
using UnityEngine;
using DisplayInspector;
using Astrea.BattleActions;
using NaughtyAttributes;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    #region omens data
    /// <summary>
    /// Data asset for one omen. It holds the inspector settings and builds the localized name and
    /// description. Subclasses hook into battle handlers through Initialize and unhook in
    /// OmenRemoved.
    /// </summary>
    [CreateAssetMenu(fileName = "OmenData", menuName = "Data/Battle/Omens System/Omen Data/Omen Data")]
    public class OmenData : ScriptableObject
    {
        [Header("Character")]
        [SerializeField] private bool isStarter;  // Is optained at the game start
        public bool IsStarter => isStarter;
        public Character Character;
        [SerializeField] private OmenTier omenTier;
        public OmenTier OmenTier => omenTier;
        private bool isBossOmenData => omenTier.Boss;
        /// <summary>
        /// This is only shown in the inspector when the tier is a boss tier, but the getter returns
        /// the stored value whatever the tier.
        /// </summary>
        [SerializeField, ShowIf(nameof(isBossOmenData))] private bool drawAdditionalDieOmen = false; // Boss omens only
        public bool DrawAdditionalDieOmen => drawAdditionalDieOmen;
        [Header("Omen Sprite")]
        [HorizontalLine(2f, EColor.Black)]
        [ShowAssetPreview(64, 64)]
        public Sprite OmenSprite;  // The omen sprite
        [ShowIf(nameof(enableColorMask))] public Material omenSpriteColorMask; // The color mask for the omen sprite

        [SerializeField] private bool enableColorMask = true;
        public bool EnableColorMask => enableColorMask;
        [Header("Description")]
        [SerializeField] private string omenID;  // This is used for the name and loc description of the omen. Usually takes the form XX_00_[N,D] (Character ID, ID, Name or Description)
        public string OmenID => omenID;
        /// <summary>
        /// Key for the localized name, e.g. omenID "XX_00" gives "XX_00_N". It is skipped when
        /// getDirectOmenIDOnName is set.
        /// </summary>
        protected string omenIDName => $"{omenID}_N";
        /// <summary>
        /// Key for the localized description, e.g. "XX_00" gives "XX_00_D".
        /// </summary>
        protected string omenIDDescription => $"{omenID}_D";
        [SerializeField] private bool getDirectOmenIDOnName;
        [SerializeField] private OmenDescriptionType omenDescriptionType;  // This determines how the description is generated
        [SerializeField] private bool ignoreLowerCaseFirstLetterBattleAction;  // Determines if the first letter of the battle action should not be changed to lower case, overriding the behaviour of OmenDescriptionType
        public bool EnableOmenLogic;
        [ShowIf(nameof(EnableOmenLogic))] [DisplayInspector.DisplayInspector(true)] public OmenLogic OmenLogic;  // Logic is expected on this ScriptableObject format
        public bool EnableOmenCounter;
        [ShowIf(nameof(EnableOmenCounter))] public int TriggerAmount; // This is the amount for the omen to trigger
        [ShowIf(nameof(EnableOmenCounter))] public bool DisableOmenCounterText;
        [ShowIf(nameof(EnableOmenCounter))] public bool KeepOmenCounterBetweenBattles;  // Determines if the counter should be kept between battles
        
        [Header("Battle Action")]
        [HorizontalLine(2, EColor.Black)]
        public bool EnableBattleAction;  // Determines if the battle action is enabled
        [ShowIf(nameof(EnableBattleAction))] public BattleAction BattleAction;  // The action to trigger
        [SerializeField] private bool EnableActionValue;
        /// <summary>
        /// Format argument {0} for Direct descriptions and the default amount passed to
        /// ActivateOmen.
        /// </summary>
        [ShowIf(nameof(EnableActionValue))] public int ActionValue;  // The action amount for the battle action, ignored if the omen has logic
        [SerializeField, ShowIf(nameof(EnableBattleAction))] private bool enableBattleActionAsTag;  // Determines if the battle action should be shown as a tag on the description, 
        // ignored if the omen has logic
        [Header("Tags")]
        [SerializeField] private Effect[] effects;
        [SerializeField] private Tag[] tags;
        [SerializeField] private bool tintBattleActionBeforeEffectsAndTags;
        [SerializeField] private ActionFaceForDescription[] actionFaceForDescriptions;  // set values to have battle actions tags appear on the description
        [SerializeField] private bool showTagsBeforeEffectsForDescriptions;
        [SerializeField] private bool tintWholeWordOnlyGerman;  // will tint the whole word instead of only the noun and adjective
        [SerializeField] private bool showBattleActionTagsEffectsAfterOmenDataTagsEffects;
        public bool EnableBattleActionAsTag => enableBattleActionAsTag;
        public Effect[] Effects => effects;
        public Tag[] Tags => tags;
        public bool TintBattleActionBeforeEffectsAndTags => tintBattleActionBeforeEffectsAndTags;
        public ActionFaceForDescription[] ActionFaceForDescriptions => actionFaceForDescriptions;
        public bool ShowTagsBeforeEffectsForDescriptions => showTagsBeforeEffectsForDescriptions;
        public bool TintWholeWordOnlyGerman => tintWholeWordOnlyGerman;
        public bool ShowBattleActionTagsEffectsAfterOmenDataTagsEffects => showBattleActionTagsEffectsAfterOmenDataTagsEffects;
        public List<int> ChapterMute = new List<int>();
        
        [Header("Compendium Item State")]
        [SerializeField] private CompendiumItemState compendiumItemState;
        public CompendiumItemState CompendiumItemState => compendiumItemState;
        
        [Header("Difficulty Level Omen Data")]
        [SerializeField] private bool difficultyLevelOmenData;
        public bool DifficultyLevelOmenData => difficultyLevelOmenData;
        [Header("Runtime")]  // Values that change during runtime
        public bool AlreadyUsed;  // Values that prevent the effect to trigger more than once during battle
        /// <summary>
        /// Not serialized, so it resets to 0 whenever the asset is reloaded. Subclasses may also
        /// store a display value here rather than a trigger count.
        /// </summary>
        [NonSerialized] protected int counter;
        public int Counter => counter;
        
        [Header("Editor")]  // Use only in the editor
        [SerializeField] public bool Mute;  // Stops a omen from being added to the game when this file class is checked during Mute when a omen gets added
        [SerializeField] public bool IgnoreUnmuteNonNewBlessings;
        [SerializeField] public bool MuteForDemo;
        [NonSerialized, ShowNonSerializedField] public bool MuteForMod;
        [HideInInspector] public bool MissingSomething;  // if an omen is missing something, it is muted

        [SerializeField] public bool NewBlessing;
        protected LocalizationManager localizationManager => LocalizationManager.Instance;
        
        public string GetChapterAppearanceText()
        {
            return LocalizationManager.Instance.GetChapterAppearanceText(ChapterMute);
        }
        
        /// <summary>
        /// Subclasses register their handler callbacks here. Each registration must be undone in
        /// OmenRemoved, or a removed omen keeps acting.
        /// </summary>
        public virtual void Initialize(OmenInstance omenInstance)
        {
        }

        public virtual void OmenRemoved()
        {
        }

        /// <summary>
        /// Builds the description from omenDescriptionType. Every branch except the default passes
        /// through CheckAppendCounterKeptBetweenBattlesDescription, so the kept-counter note is
        /// always the last line.
        /// </summary>
        public virtual string OmenConvertedDescription()
        {
            switch (omenDescriptionType)
            {
                case OmenDescriptionType.Direct:
                    string directDescription = GetOmenRawLocalizedDescription();
                    // ActionValue takes priority over TriggerAmount as {0}. An omen with both
                    // enabled shows only ActionValue.
                    if (EnableActionValue)
                    {
                        directDescription = Smart.Format(directDescription, ActionValue);
                    }
                    else if (EnableOmenCounter)
                    {
                        directDescription = Smart.Format(directDescription, TriggerAmount);
                    }

                    return CheckAppendCounterKeptBetweenBattlesDescription(directDescription);

                case OmenDescriptionType.DirectBattleAction:
                    string directBattleActionDescription = GetOmenRawLocalizedDescription();
                    if (EnableOmenCounter)
                    {
                        directBattleActionDescription = Smart.Format(directBattleActionDescription, TriggerAmount);
                    }

                    
                    BattleAction.GetActionDescription(ActionValue);

                    string battleActionString = BattleAction.GetActionDescription(ActionValue);
                    if (!ignoreLowerCaseFirstLetterBattleAction)
                    {
                        battleActionString = battleActionString.LowercaseFirst();
                    }

                    // The description text comes first, then a language-specific space, then the
                    // battle action text. That action text starts with a lowercase letter unless
                    // ignoreLowerCaseFirstLetterBattleAction is set.
                    directBattleActionDescription = directBattleActionDescription + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + battleActionString;
                    return CheckAppendCounterKeptBetweenBattlesDescription(directBattleActionDescription);

                case OmenDescriptionType.DirectLogic:
                    // The logic description is inserted into the {0} slot of the raw localized
                    // text.
                    string directLogicOutput = Smart.Format(GetOmenRawLocalizedDescription(), GetLocalizedOmenLogicDescription());
                    return CheckAppendCounterKeptBetweenBattlesDescription(directLogicOutput);

                case OmenDescriptionType.LogicBattleAction:
                    string logicBattleActionOutput = GetLocalizedOmenLogicDescription();
                    return CheckAppendCounterKeptBetweenBattlesDescription(logicBattleActionOutput);

                case OmenDescriptionType.BattleAction:
                    string battleActionOutput = GetOmenConvertedDescriptionBattleAction();
                    // Ordinal comparison, so the "ALL" prefix check does not depend on the current
                    // culture. Text with that prefix keeps its first letter as it is.
                    if (!battleActionOutput.StartsWith("ALL", StringComparison.Ordinal) && !ignoreLowerCaseFirstLetterBattleAction)
                    {  // ALL indicates that the word is a special word for "all"
                        battleActionOutput = battleActionOutput.LowercaseFirst();
                    }
                    return CheckAppendCounterKeptBetweenBattlesDescription(battleActionOutput);

                default:
                    // An unhandled description type produces an empty description rather than an
                    // exception.
                    return "";
            }
        }

        protected virtual string GetOmenRawLocalizedDescription()
        {
            return LocalizationManager.Instance.GetLocalizedString(omenIDDescription);
        }
        
        public string GetOmenConvertedDescriptionBattleAction()
        {
            return BattleAction.GetActionDescription(ActionValue);
        }

        protected string GetLocalizedOmenLogicDescription()
        {
            return OmenLogic.GetLocalizedOmenLogicDescription(BattleAction, ActionValue);
        }

        /// <summary>
        /// Adds the localized kept-counter line on its own line, only when
        /// KeepOmenCounterBetweenBattles is set.
        /// </summary>
        protected string CheckAppendCounterKeptBetweenBattlesDescription(string description)
        {
            if (KeepOmenCounterBetweenBattles)
            {
                return description + "\n" + LocalizationManager.Instance.GetLocalizedString(counterKeptBetweenBattlesID);
            }

            return description;
        }

        private const string counterKeptBetweenBattlesID = "CounterKeptBetweenBattles";
        
        public string GetOmenName()
        {
            if (getDirectOmenIDOnName)
            {
                return LocalizationManager.Instance.GetLocalizedString(omenID);
            }
            return LocalizationManager.Instance.GetLocalizedString(omenIDName);
        }

        public virtual void ActivateOmen(GameObject target = null)
        {
            ActivateOmen(ActionValue, target);
        }
        /// <summary>
        /// Returns early once AlreadyUsed is set, so neither the counter nor the logic runs. With
        /// the counter enabled, the logic fires on every TriggerAmount-th call and the counter
        /// returns to 0. For example, with TriggerAmount 3 it fires on calls 3, 6, 9 and so on.
        /// With TriggerAmount 0 or less it fires on every call.
        /// </summary>
        public virtual void ActivateOmen(int actionAmount, GameObject target = null)
        {
            if (AlreadyUsed)
            {
                return;
            }

            if (EnableOmenCounter)  // should only trigger with the counter getting to the max TriggerCounter value!
            {
                counter++;

                if (counter >= TriggerAmount)
                {
                    // The counter is reset before the logic runs. Subclasses read counter == 0
                    // right after this call to detect that it just fired.
                    counter = 0;
                    if (EnableOmenLogic)
                    {
                        OmenLogicActiveOmen(actionAmount, target);
                    }
                    else
                    {
                        Debug.LogFormat("No Omen Logic: {0}", this.name);
                    }

                }
            }
            else
            {
                if (EnableOmenLogic)
                {
                    OmenLogicActiveOmen(actionAmount, target);
                }
                else
                {
                    Debug.LogFormat("No Omen Logic: {0}", this.name);
                }
            }
        }

        /// <summary>
        /// Always passes a null fourth argument and false as the last argument. Subclasses can
        /// override this to change the purify modifier.
        /// </summary>
        protected virtual void OmenLogicActiveOmen(int actionAmount, GameObject target = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE)
        {
            OmenLogic.ActivateOmen(
                BattleAction,
                actionAmount,
                target,
                null,
                corruptionPurifyModifierEnum,
                false
            );
        }

        /// <summary>
        /// Bypasses both AlreadyUsed and the counter. This is for triggers that must always run.
        /// </summary>
        protected void ActivateOmenWithoutCounter(GameObject target = null)  // Used for omens withotu counters, such as end battle
        {
            ActivateOmenWithoutCounter(ActionValue, target);
        }
        
        protected void ActivateOmenWithoutCounter(int actionAmount, GameObject target = null)  // Used for omens withotu counters, such as end battle
        {
            if (EnableOmenLogic)
            {
                OmenLogic.ActivateOmen(
                    BattleAction,
                    actionAmount,
                    target,
                    null,
                    CorruptionPurifyModifierEnum.NONE,
                    false
                );
            }
            else
            {
                Debug.LogFormat("No Omen Logic: {0}", this.name);
            }
        }

        /// <summary>
        /// Writes the value directly with no range check. The next ActivateOmen compares against
        /// TriggerAmount after incrementing.
        /// </summary>
        public void SetCounter(int counter)
        {
            this.counter = counter;
        }
        
        public void RestartCounter()
        {
            counter = 0;
        }
        
        public void ToggleAlreadyUsed(bool toggle)
        {
            AlreadyUsed = toggle;
        }

        public void SetCompendiumItemState(CompendiumItemState compendiumItemState)
        {
            this.compendiumItemState = compendiumItemState;
        }

        public virtual void InitializeActionDescriptionPanel()
        {
            
        }
        
    }
    #endregion
    #region descriptions ID
    /// <summary>
    /// Lets assets look up localized strings by ID without holding a LocalizationManager reference.
    /// </summary>
    [CreateAssetMenu(fileName = "OmenDescriptionIDReferences", menuName = "Data/Battle/Omens System/Omen Data/OmenDescriptionIDReferences")]
    public class OmenDescriptionIDReferences : ScriptableObject
    {
        public string GetLocalizedString(string id)
        {
            return LocalizationManager.Instance.GetLocalizedString(id);
        }
        
    }
    #endregion

}
