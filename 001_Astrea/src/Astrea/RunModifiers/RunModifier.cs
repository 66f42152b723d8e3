/*
 * Base ScriptableObject for every run modifier asset. It holds the inspector data: an ID that keys
 * the localized name (ID + "_N") and description (ID + "_D"), an icon, a type, an optional
 * variable amount, tags, flags for daily runs, and lists of dice, blessings, modifiers, virtue
 * actions and events to mute. Subclasses override the empty hooks, mostly to register with the
 * shared RunModifiersManager, and override GetLocalizedDescription when the text needs values
 * filled in. Localized text is fetched through the LocalizationManager singleton each time it is
 * read.
 */
using Astrea.BattleActions;
using GalreNia.ObjectManagement;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea.RunModifiers
{
    public class RunModifier : ScriptableObject
    {
        [Header("Data")]
        [SerializeField] private string ID;
        protected string localizedDescription => localizationManager.GetLocalizedString(ID + "_D");
        [SerializeField, ShowAssetPreview(64,64)] Sprite runModifierIcon;
        public Sprite RunModifierIcon => runModifierIcon;
        [SerializeField] RunModifierType runModifierType;
        public RunModifierType RunModifierType => runModifierType;
        [SerializeField] bool enableRunModifierVariableAmount;
        /// <summary>
        /// Only hidden in the inspector when disabled; it is still serialized and readable through
        /// RunModifierVariableAmount. GetLocalizedDescription inserts it only when the flag is set.
        /// </summary>
        [ShowIf(nameof(enableRunModifierVariableAmount)), SerializeField] protected int runModifierVariableAmount;
        public int RunModifierVariableAmount => runModifierVariableAmount;

        [Header("Tags")]
        [SerializeField] Effect[] effects;
        public Effect[] Effects => effects;
        [SerializeField] Tag[] tags;
        public Tag[] Tags => tags;
        [SerializeField] ActionFaceForDescription[] actionFaceForDescriptions;
        public ActionFaceForDescription[] ActionFaceForDescriptions => actionFaceForDescriptions;
        [SerializeField] private bool hideDiceOnDailyRun;
        public bool HideDiceOnDailyRun => hideDiceOnDailyRun;
        [SerializeField] bool dailyRunOnly;
        public bool DailyRunOnly => dailyRunOnly;
        [SerializeField] bool runModifierOnly;
        public bool RunModifierOnly => runModifierOnly;

        [Header("To Mute Assets")]
        [SerializeField] List<string> diceToMute = new List<string>();
        public List<string> DiceToMute => diceToMute;
        [SerializeField] List<OmenData> blessingsToMute = new List<OmenData>();
        public List<OmenData> BlessingsToMute => blessingsToMute;
        [SerializeField] List<RunModifier> runModifiersToMute = new List<RunModifier>();
        public List<RunModifier> RunModifiersToMute => runModifiersToMute;
        [SerializeField] List<BattleAction> virtueActionsToMute = new List<BattleAction>();
        public List<BattleAction> VirtueActionsToMute => virtueActionsToMute;
        [SerializeField] List<CustomEventSetup> eventsToMute = new List<CustomEventSetup>();
        public List<CustomEventSetup> EventsToMute => eventsToMute;

        [Header("Editor")]
        [SerializeField] bool mute;
        public bool Mute => mute;

        protected LocalizationManager localizationManager => ReferenceSingleton<LocalizationManager>.Instance;

        /// <summary>
        /// Empty by default, so a subclass overrides only the hooks it needs; their callers decide
        /// when and in what order they run.
        /// </summary>
        public virtual void Initialize() { }
        public virtual void InitializeNewRunBeforeResetAssetsToDefaultState() { }
        public virtual void InitializeNewRun() { }

        public string GetLocalizedName()
        {
            return localizationManager.GetLocalizedString(ID + "_N");
        }

        /// <summary>
        /// With the variable amount enabled it fills the {0} placeholder, e.g. amount 3 and "Gain
        /// {0} gold" give "Gain 3 gold".
        /// </summary>
        public virtual string GetLocalizedDescription()
        {
            if (enableRunModifierVariableAmount)
            {
                return Smart.Format(localizedDescription, runModifierVariableAmount);
            }
            return localizedDescription;
        }

        public virtual void EndOfBattleInitialize() { }
    }
}
