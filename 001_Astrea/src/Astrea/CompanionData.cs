/*
 * Describes one companion as an editable asset: its identity, art, compendium state and per-level
 * stats. Callers get the display name and description through localization keys built from
 * CompanionID. GetCompanionLevels returns either the authored levels or the runtime modded levels.
 * Which one it returns depends on IsModdedCompanion, which reads the game controller's daily-run
 * flag.
 */
using GalreNia.Variables;
using NaughtyAttributes;
using System;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "Companion Data", menuName = "Data/Battle/Companions/Companion Data")]
    public class CompanionData : ScriptableObject
    {
        [Header("Data")]
        public string CompanionID;
        public Character Character;
        public CompanionTier CompanionTier;

        [Header("Animation")]
        public AnimationData AnimationData;

        [Header("Units Misc Data")]
        public bool EnableUnitsMiscData;
        /// <summary>
        /// Shown in the inspector only while EnableUnitsMiscData is ticked.
        /// </summary>
        [ShowIf("EnableUnitsMiscData")] public UnitsMiscData UnitsMiscData;

        [Header("Compendium Item State")]
        [SerializeField] CompendiumItemState compendiumItemState;

        [HideInInspector] public bool MissingSomething;

        public bool CantBePickedAsReward;

        /// <summary>
        /// Runtime-only overrides filled outside the asset. A non-empty name marks a new modded
        /// companion, and a non-empty level array marks a modded one.
        /// </summary>
        [NonSerialized] public string CompanionNameModded = string.Empty;
        [NonSerialized] public string CompanionDescriptionModded = string.Empty;
        [NonSerialized] public CompanionLevel[] CompanionLevelsModded = new CompanionLevel[0];

        [Header("Levels")]
        [HorizontalLine(2f, EColor.Black)]
        public CompanionLevel[] CompanionLevels  = new CompanionLevel[0];

        /// <summary>
        /// Localization key for the name, e.g. CompanionID "Foo" gives "Foo_N".
        /// </summary>
        public string CompanionName => CompanionID + "_N";

        /// <summary>
        /// A modded name is returned as is, without localization. The two MultiphaseGear IDs build
        /// their name from the base gear name, a localized space and a localized phase suffix.
        /// Every other ID resolves its "_N" key.
        /// </summary>
        public string GetLocalizedCompanionName()
        {
            if (CompanionNameModded != string.Empty) return CompanionNameModded;

            if (CompanionID == "MultiphaseGear") return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(CompanionName) + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("PurifiedPhase");

            //the only companion that should return this should be the corrupted one
            if (CompanionID == "MultiphaseGearTwo") return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("MultiphaseGear" + "_N") + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("CorruptedPhase");

            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(CompanionName);
        }

        public string CompanionDescription
        {
            get
            {
                // Built from the ID rather than from CompanionName, so the suffix is "_D". For
                // example, "MultiphaseGearTwo" becomes "MultiphaseGear_D".
                var description = CompanionID;

                //the corrupted companion uses the same description of the normal one
                if (CompanionID == "MultiphaseGearTwo") description = description.Replace("Two", "");

                return description + "_D";
            }
        }

        public CompanionLevel[] GetCompanionLevels()
        {
            // Daily runs make IsModdedCompanion false, so they always fall back to the authored
            // CompanionLevels even when modded levels were loaded.
            if (IsModdedCompanion()) return CompanionLevelsModded;

            return CompanionLevels;
        }

        public CompendiumItemState CompendiumItemState => compendiumItemState;

        public void SetCompendiumItemState(CompendiumItemState compendiumItemState) => this.compendiumItemState = compendiumItemState;

        public bool IsModdedCompanion()
        {
            if (ReferenceSingleton<AssetsReference>.Instance.GameController.IsDailyRun == true) return false;

            if (CompanionLevelsModded.Length != 0) return true;

            return false;
        }

        public bool IsNewModdedCompanion()
        {
            return CompanionNameModded != string.Empty;
        }
    }
}
