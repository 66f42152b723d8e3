/*
 * Defines one achievement as an editor-made asset: its IDs, how its localized name and description
 * are built, whether it is unlocked, and the checks that decide whether an unlock counts. Unlock
 * runs a fixed chain of guards, then sets the flag, saves it under GetSaveKey, lets the
 * achievements list re-check the arch oracle achievement, and mirrors the unlock to Steam. The
 * unlocked flag is not serialized, so it starts false each session until LoadAchievementUnlocked
 * restores it from the list's saved keys. AchievementDataCustomDescription is a base asset whose
 * virtual hooks return empty strings unless a subclass overrides them.
 */
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using Unity.Services.Analytics;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AchievementData", menuName = "Data/Achievements/Achievement")]
    public class AchievementData : ScriptableObject
    {
        [SerializeField] private string id;

        [SerializeField] private string unlockedId;

        [SerializeField] private string googlePlayUnlockedId;

        [SerializeField] private int ps4ID;
        [SerializeField] private int ps5ID;

        /// <summary>
        /// When true, GetSaveKey asks achievementDataCustomDescription for the key instead of using
        /// id directly.
        /// </summary>
        [SerializeField] private bool enableCustomSaveKey = false;

        [SerializeField] private Sprite achievementSprite;

        [SerializeField] private bool enableCustomName = false;

        /// <summary>
        /// Makes GetName build its key from differentIDForDescription rather than id; the
        /// description side uses enableDifferentIDForDescription instead.
        /// </summary>
        [SerializeField] private bool useDifferentIDDescriptionOnName = false;

        [SerializeField] private bool enableCustomDescription = false;
        /// <summary>
        /// Shown when any of the custom name, description or save key toggles is on, since all
        /// three go through this asset, which must then be assigned.
        /// </summary>
        [SerializeField, ShowIf(nameof(enableAchievementDataCustomDescription))] private AchievementDataCustomDescription achievementDataCustomDescription;

        [SerializeField] private bool enableDifferentIDForDescription = false;
        [SerializeField, ShowIf(nameof(enableDifferentIDForDescription))] private string differentIDForDescription;

        [SerializeField] private bool enableAchievementVariableAmount = false;
        [SerializeField, ShowIf(nameof(enableAchievementVariableAmount))] private int achievementVariableAmount;

        [SerializeField] private bool enableSecondAchievementVariableAmount = false;
        [SerializeField, ShowIf(nameof(enableSecondAchievementVariableAmount))] private int achievementSecondVariableAmount;

        [SerializeField] private bool enableCharacter = false;
        [SerializeField, ShowIf(nameof(enableCharacter))] private Character character;
        /// <summary>
        /// With enableCharacter on, this makes CharacterCheck require the current run's character
        /// to be this character. Without it, the character only adds a name prefix to the
        /// description.
        /// </summary>
        [SerializeField, ShowIf(nameof(enableCharacter))] bool currentCharacterCheck;

        [SerializeField] private bool enableAchievementDataHiddenHandler = false;
        [SerializeField, ShowIf(nameof(enableAchievementDataHiddenHandler))] private AchievementDataHiddenHandler achievementDataHiddenHandler;

        [SerializeField] private bool enableCanBeUnlockedUsingOtherAchievements = false;
        /// <summary>
        /// IsUnlocked reports true if any achievement in this list is unlocked. It checks each one
        /// through its own IsUnlocked, so their alternatives count too.
        /// </summary>
        [SerializeField, ShowIf(nameof(enableCanBeUnlockedUsingOtherAchievements))] private List<AchievementData> canBeUnlockedUsingOtherAchievementsList;

        [Header("Percentage Progression")]
        [SerializeField] private bool dontCountTowardsPercentageProgression;

        [Header("Save System")]
        [SerializeField] protected SaveSystem saveSystem;

        [Header("Achievement List")]
        [SerializeField] private AchievementsList achievementsList;

        [Header("Demo")]
        [SerializeField] private GameController gameController;

        [Header("Arch Oracle Achievement")]
        [SerializeField] private bool archOracleAchievement;

        /// <summary>
        /// Runtime state only. It is not written into the asset, so it has to be restored from the
        /// save through LoadAchievementUnlocked.
        /// </summary>
        [NonSerialized, ShowNonSerializedField] private bool Unlocked = false;

        private bool enableAchievementDataCustomDescription => enableCustomDescription || enableCustomName || enableCustomSaveKey;

        [NonSerialized] private bool platformAchievementDataCreated;
        [NonSerialized] private global::AchievementData platformAchievementData;

        public string ID => id;
        public string XboxAchievementID => unlockedId;
        public string GooglePlayUnlockedId => googlePlayUnlockedId;
        public Sprite AchievementSprite => achievementSprite;
        public int AchievementVariableAmount => achievementVariableAmount;
        public int AchievementSecondVariableAmount => achievementSecondVariableAmount;
        public bool DontCountTowardsPercentageProgression => dontCountTowardsPercentageProgression;
        private global::AchievementData PlatformAchievementData
        {
            get
            {
                // A separate flag rather than a null check means the object is built at most once
                // per session.
                if (!platformAchievementDataCreated)
                {
                    platformAchievementDataCreated = true;
                    platformAchievementData = new global::AchievementData(id, -1, ps4ID, ps5ID);
                }
                return platformAchievementData;
            }
        }

        public void SetUnlocked(bool value) => Unlocked = value;
        /// <summary>
        /// The result can be true while the own flag is still false, because a listed alternative
        /// is unlocked. Unlock then returns early and saves nothing for this achievement.
        /// </summary>
        public bool IsUnlocked()
        {
            if (enableCanBeUnlockedUsingOtherAchievements)
                for (int i = 0; i < canBeUnlockedUsingOtherAchievementsList.Count; i++)
                    if (canBeUnlockedUsingOtherAchievementsList[i].IsUnlocked())
                        return true;

            return Unlocked;
        }

        /// <summary>
        /// The key is the chosen base ID plus "_N", for example "First" becomes "First_N". It is
        /// resolved either by the custom description asset or by the localization manager.
        /// </summary>
        public string GetName() => enableCustomName ? achievementDataCustomDescription.GetName((useDifferentIDDescriptionOnName ? differentIDForDescription : id) + "_N") : GetLocalizedString((useDifferentIDDescriptionOnName ? differentIDForDescription : id) + "_N");

        public string GetDescription()
        {
            string characterName = "";

            // Prefixes the character's localized name, followed by the localized colon and space,
            // so the result reads like "Name: description".
            if (enableCharacter)
                characterName = $"{character.LocalizedCharacterName}{ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedColon()}{ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace()}";

            return characterName + GetDescriptionWithModifications();
        }

        public bool IsVisibleForPlatform() => true;

        /// <summary>
        /// Order of precedence: a custom description asset wins first and only ever gets the first
        /// variable amount; then a different ID, used as the key without a "_D" suffix; then id +
        /// "_D". If the second amount is enabled, both amounts are passed, even when the first
        /// toggle is off. Example: id "First" with only the first amount on, set to 5, gives
        /// Smart.Format(localized "First_D", 5).
        /// </summary>
        private string GetDescriptionWithModifications()
        {
            if (enableCustomDescription)
                return enableAchievementVariableAmount ? achievementDataCustomDescription.GetDescription((enableDifferentIDForDescription ? differentIDForDescription : id) + "_D", achievementVariableAmount) :
                    achievementDataCustomDescription.GetDescription((enableDifferentIDForDescription ? differentIDForDescription : id) + "_D");

            if (enableDifferentIDForDescription)
                return enableSecondAchievementVariableAmount ? UnityEngine.Localization.SmartFormat.Smart.Format(GetLocalizedString(differentIDForDescription), achievementVariableAmount, achievementSecondVariableAmount) :
                    enableAchievementVariableAmount ? UnityEngine.Localization.SmartFormat.Smart.Format(GetLocalizedString(differentIDForDescription), achievementVariableAmount) : GetLocalizedString(differentIDForDescription);

            return enableSecondAchievementVariableAmount ? UnityEngine.Localization.SmartFormat.Smart.Format(GetLocalizedString(id + "_D"), achievementVariableAmount, achievementSecondVariableAmount) :
                enableAchievementVariableAmount ? UnityEngine.Localization.SmartFormat.Smart.Format(GetLocalizedString(id + "_D"), achievementVariableAmount) : GetLocalizedString(id + "_D");
        }

        private string GetLocalizedString(string stringID) => ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(stringID);

        protected string GetSaveKey() => enableCustomSaveKey ? achievementDataCustomDescription.GetSaveKey(id) : id;

        /// <summary>
        /// Each guard returns silently, and the order matters. Demo, mod, run modifier, daily run
        /// and virtues customization runs never grant achievements; an unlock that already counts,
        /// through this one or an alternative, is skipped; and the character and subclass checks
        /// come last. saveAndStoreCache is passed straight to the save system.
        /// </summary>
        public void Unlock(bool saveAndStoreCache = true)
        {
            if (gameController.IsDemo)
                return;

            if (gameController.IsModEnabled)
                return;

            // Blocks the unlock if any run modifier is active, the run is a daily run, or the save
            // system holds a virtues run customization battle key for the current character.
            if (ReferenceSingleton<AssetsReference>.Instance.RunModifiersHandler.ActiveRunModifiers.Count > 0 || gameController.IsDailyRun || saveSystem.HasVirtuesRunCustomizationBattleSaveKey(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName))
                return;

            if (IsUnlocked())
                return;

            if (!CharacterCheck())
                return;

            if (!UnlockCustomRequirementCheck())
                return;

            // The flag is set before the save and before the list re-checks the arch oracle
            // achievement, so both see this achievement as already unlocked.
            SetUnlocked(true);

            saveSystem.SaveAchievementUnlocked(GetSaveKey(), saveAndStoreCache);

            Debug.Log("********* Achievement Unlocked: " + GetName() + " *********");

            achievementsList.CheckArchOracleAchievementUnlock();

            TryUnlockAchievementSteam();
        }

        /// <summary>
        /// Steam is addressed by id, not by the save key. The achievement is only set when Steam is
        /// initialized, the state query succeeds and Steam does not already have it. StoreStats
        /// then sends the change.
        /// </summary>
        private void TryUnlockAchievementSteam()
        {
            if (!SteamManager.Initialized)
            {
                Debug.Log("SteamManager not initialized ");
                return;
            }

            Debug.Log("SteamManager Initialized!! ");

            // This logs the result of a first query; the check below queries Steam again and uses
            // that second result.
            Debug.Log("SteamUserStats.GetAchievement(id, out bool isAchieved): " + Steamworks.SteamUserStats.GetAchievement(id, out bool isAchieved));

            if (!Steamworks.SteamUserStats.GetAchievement(id, out isAchieved))
                return;

            Debug.Log("isAchieved: " + isAchieved);

            if (isAchieved)
                return;

            Debug.Log("SteamUserStats.SetAchievement(id): " + Steamworks.SteamUserStats.SetAchievement(id));
            Steamworks.SteamUserStats.StoreStats();
        }

        public bool CharacterCheck()
        {
            // Fails only when all three hold: enableCharacter is on, currentCharacterCheck is on,
            // and the run's current character differs from character.
            if (enableCharacter && currentCharacterCheck && ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter != character)
                return false;

            return true;
        }

        /// <summary>
        /// Hook for subclasses to add a condition. It is checked last in Unlock, after every
        /// general guard has passed.
        /// </summary>
        protected virtual bool UnlockCustomRequirementCheck() => true;

        /// <summary>
        /// Without a handler enabled, the achievement is never hidden.
        /// </summary>
        public bool IsHidden() => enableAchievementDataHiddenHandler && achievementDataHiddenHandler.IsHidden();

        /// <summary>
        /// Restores the flag by looking up GetSaveKey in the list's unlocked keys. For an unlocked
        /// achievement, it re-pushes the unlock to Steam three frames later, with the delay run on
        /// gameInitializer. A null gameInitializer loads the flag but skips Steam. A locked one is
        /// never cleared on Steam here.
        /// </summary>
        public void LoadAchievementUnlocked(GameInitializer gameInitializer)
        {
            SetUnlocked(achievementsList.UnlockedAchievements.Contains(GetSaveKey()));
            if (Unlocked)
            {
                if (!gameInitializer)
                    return;

                InvokeAlternatives.InvokeAfterMultipleFrames(gameInitializer, 3,
                () =>
                {
                    TryUnlockAchievementSteam();
                }, false);
            }
        }

        #region Debug

        /// <summary>
        /// Editor button that removes the saved record and the Steam achievement for this id and
        /// clears the local flag.
        /// </summary>
        [Button] void LockWithSteamSingleAchievement()
        {
            saveSystem.DeleteAchievementUnlocked(id);
            SetUnlocked(false);

            if (!SteamManager.Initialized)
            {
                Debug.Log("SteamManager not initialized ");
            }

            Steamworks.SteamUserStats.ClearAchievement(id);
            Steamworks.SteamUserStats.StoreStats();
        }

        public void LockNoSteamAllAchievements()
        {

        }

        public void UnlockEditorNoSteam()
        {

        }

        [Button] public void UnlockEditor()
        {

        }
        #endregion
    }

    /// <summary>
    /// Each hook returns an empty string here. An asset assigned to an AchievementData with custom
    /// name, description or save key enabled has to be a subclass that overrides the matching hook.
    /// </summary>
    [CreateAssetMenu(fileName = "AchievementDataCustomDescription", menuName = "Data/Achievements/AchievementDataCustomDescription")]
    public class AchievementDataCustomDescription : ScriptableObject
    {
        public virtual string GetName(string idName) => "";
        public virtual string GetDescription(string idDescription) => "";
        public virtual string GetDescription(string idDescription, int achievementVariableAmount) => "";
        public virtual string GetSaveKey(string idName) => "";
    }
}
