/*
 * Keeps the game's general achievements and per-character achievement groups in one asset and
 * answers progress questions over both. At runtime, each list can be filtered by platform
 * visibility into a list that is built lazily and then reused. Loading unlock state goes through
 * the save system first and then through each entry. Counting methods feed percentage figures, and
 * a meta achievement unlocks once at most one other achievement is still locked. Editor buttons
 * reset progress either locally through the save system or on Steam.
 */
using System.Collections.Generic;
using Astrea;
using NaughtyAttributes;
using Steamworks;
using UnityEngine;

[CreateAssetMenu(fileName = "AchievementsList", menuName = "Data/Achievements/Achievements List", order = 0)]
public class AchievementsList : ScriptableObject
{
    [System.Serializable]
    public class CharacterAchievementDataList
    {
        public Character character;
        public List<Astrea.AchievementData> achievementDatas;

        /// <summary>
        /// The cache is filled on the first play-mode call and returned as-is afterwards; nothing
        /// in this class clears it. If no entry is visible, the list stays empty and the filter
        /// runs again on the next call.
        /// </summary>
        private List<Astrea.AchievementData> currentPlatformAchievementDatas;
        public List<Astrea.AchievementData> GetPlatformAchievementDatas()
        {
            // Outside play mode, a new empty list is returned and the cache is never touched, so
            // editor calls cannot leave stale entries behind.
            if (Application.isPlaying)
            {
                if (currentPlatformAchievementDatas is  null)
                    currentPlatformAchievementDatas = new List<Astrea.AchievementData>();

                if (currentPlatformAchievementDatas.Count == 0)
                {
                    for (int i = 0; i < achievementDatas.Count; i++)
                    {
                        if (achievementDatas[i].IsVisibleForPlatform())
                            currentPlatformAchievementDatas.Add(achievementDatas[i]);
                    }
                }
                return currentPlatformAchievementDatas;
            }
            else
                return new List<Astrea.AchievementData>();
        }
    }

    [Header("Achievements")]
    public List<Astrea.AchievementData> achievementDatas;
    public List<CharacterAchievementDataList> characterAchievementDataList;

    [Header("Assets")]
    [SerializeField]
    private SaveSystem saveSystem;

    public List<string> UnlockedAchievements = new List<string>();

    [Header("Arch Oracle Achievement")]
    [SerializeField]
    private Astrea.AchievementData archOracleAchievementData;

    /// <summary>
    /// This cache only covers the top-level achievementDatas, not the character groups, which each
    /// keep their own.
    /// </summary>
    private List<Astrea.AchievementData> currentPlatformAchievementDatas;
    public List<Astrea.AchievementData> GetPlatformAchievementDatas()
    {
        if (Application.isPlaying)
        {
            if (currentPlatformAchievementDatas is null)
                currentPlatformAchievementDatas = new List<Astrea.AchievementData>();

            if (currentPlatformAchievementDatas.Count == 0)
            {
                for (int i = 0; i < achievementDatas.Count; i++)
                {
                    if (achievementDatas[i].IsVisibleForPlatform())
                        currentPlatformAchievementDatas.Add(achievementDatas[i]);
                }
            }
            return currentPlatformAchievementDatas;
        }
        else
            return new List<Astrea.AchievementData>();
    }

    [Button(null, EButtonEnableMode.Always)]
    public void LoadAllAchievements(GameInitializer gameInitializer)
    {
        Debug.Log("LoadAllAchievements");
        saveSystem.LoadUnlockedAchievements();
        for (int i = 0; i < achievementDatas.Count; i++)
        {
            achievementDatas[i].LoadAchievementUnlocked(gameInitializer);
        }
        for (int i = 0; i < characterAchievementDataList.Count; i++)
        {
            for (int j = 0; j < characterAchievementDataList[i].achievementDatas.Count; j++)
            {
                characterAchievementDataList[i].achievementDatas[j].LoadAchievementUnlocked(gameInitializer);
            }
        }
    }

    public void CheckArchOracleAchievementUnlock()
    {
        // Nothing is done once the meta achievement is already unlocked.
        if (archOracleAchievementData.IsUnlocked())
            return;

        // The loop stops as soon as two locked entries are found, so the unlock happens only when
        // zero or one entry is locked. For example, if every other entry is unlocked and the meta
        // achievement itself sits in these lists still locked, the count reaches 1 and it unlocks.
        // Platform visibility is not checked here.
        int achievementLeftToComplete = 0;
        for (int i = 0; i < achievementDatas.Count; i++)
        {
            if (achievementDatas[i].IsUnlocked() is false)
                achievementLeftToComplete++;

            if (achievementLeftToComplete == 2)
                return;
        }
        for (int i = 0; i < characterAchievementDataList.Count; i++)
        {
            for (int j = 0; j < characterAchievementDataList[i].achievementDatas.Count; j++)
            {
                if (characterAchievementDataList[i].achievementDatas[j].IsUnlocked() is false)
                    achievementLeftToComplete++;

                if (achievementLeftToComplete == 2)
                    return;
            }
        }

        archOracleAchievementData.Unlock(true);
    }

    public int GetAchievementsUnlockedAmount(bool forPercentage)
    {
        // Only platform-visible entries are counted, and with forPercentage, unlocked entries
        // flagged DontCountTowardsPercentageProgression are skipped.
        int achievementsUnlocked = 0;
        for (int i = 0; i < achievementDatas.Count; i++)
        {
            if (achievementDatas[i].IsVisibleForPlatform() is false)
                continue;

            if (achievementDatas[i].IsUnlocked())
            {
                if(forPercentage && achievementDatas[i].DontCountTowardsPercentageProgression)
                    continue;

                achievementsUnlocked++;
            }
        }
        for (int i = 0; i < characterAchievementDataList.Count; i++)
        {
            for (int j = 0; j < characterAchievementDataList[i].achievementDatas.Count; j++)
            {
                if (characterAchievementDataList[i].achievementDatas[j].IsVisibleForPlatform() is false)
                    continue;

                // Character entries reload their unlock state before the check, while top-level
                // entries use whatever state they already hold.
                characterAchievementDataList[i].achievementDatas[j].LoadAchievementUnlocked(null);
                if (characterAchievementDataList[i].achievementDatas[j].IsUnlocked())
                {
                    if (forPercentage && characterAchievementDataList[i].achievementDatas[j].DontCountTowardsPercentageProgression)
                        continue;

                    achievementsUnlocked++;
                }
            }
        }
        return achievementsUnlocked;
    }

    public int GetTotalAchievementsAmount(bool forPercentage)
    {
        // The same visibility and percentage filters as the unlocked count are applied, so both
        // sides of the ratio describe the same set of entries.
        int achievementsAmount = 0;
        for (int i = 0; i < characterAchievementDataList.Count; i++)
        {
            for (int j = 0; j < characterAchievementDataList[i].achievementDatas.Count; j++)
            {
                if (characterAchievementDataList[i].achievementDatas[j].IsVisibleForPlatform() is false)
                    continue;

                if (forPercentage && characterAchievementDataList[i].achievementDatas[j].DontCountTowardsPercentageProgression)
                    continue;

                achievementsAmount++;
            }
        }
        for (int i = 0; i < achievementDatas.Count; i++)
        {
            if (achievementDatas[i].IsVisibleForPlatform() is false)
                continue;

            if (forPercentage && achievementDatas[i].DontCountTowardsPercentageProgression)
                continue;

            achievementsAmount++;
        }
        return achievementsAmount;
    }

    public float GetUnlockedAchievementsPercentage()
    {
        // Worked example: 12 unlocked out of 40 counted gives 0.3. If the total is zero, the float
        // division yields NaN (0/0) rather than throwing.
        return (float)GetAchievementsUnlockedAmount(true) / GetTotalAchievementsAmount(true);
    }

    public float GetCharacterUnlockedAchievementsPercentage(Character character)
    {
        // Only the first group whose character matches is used, and no platform visibility filter
        // is applied here. With no match, the result is 0.
        for (int i = 0; i < characterAchievementDataList.Count; i++)
        {
            if (characterAchievementDataList[i].character != character)
                continue;

            CharacterAchievementDataList achievementList = characterAchievementDataList[i];

            float achievementsUnlocked = 0;
            float totalAchievements = 0;

            for (int j = 0; j < achievementList.achievementDatas.Count; j++)
            {
                if (achievementList.achievementDatas[j].DontCountTowardsPercentageProgression)
                    continue;

                if (achievementList.achievementDatas[j].IsUnlocked())
                    achievementsUnlocked++;

                totalAchievements++;
            }
            // Worked example: 3 unlocked out of 4 counted gives 0.75. A group whose entries are
            // all excluded gives 0/0, which is NaN.
            return achievementsUnlocked / totalAchievements;
        }

        return 0;
    }

    [Button(null, EButtonEnableMode.Always)]
    public void LockAllAchievementsNoSteam()
    {
        // The save cache is created before anything is cleared, then every entry is locked
        // locally, and the emptied state is saved at the end.
        saveSystem.CreateCache();

        UnlockedAchievements.Clear();

        for (int i = 0; i < achievementDatas.Count; i++)
        {
            achievementDatas[i].LockNoSteamAllAchievements();
        }
        for (int i = 0; i < characterAchievementDataList.Count; i++)
        {
            for (int j = 0; j < characterAchievementDataList[i].achievementDatas.Count; j++)
            {
                characterAchievementDataList[i].achievementDatas[j].LockNoSteamAllAchievements();
            }
        }

        saveSystem.SaveUnlockedAchievements(true);
    }

    [Button(null, EButtonEnableMode.Always)]
    public void LockAllAchievementsSteam()
    {
        // Passing true to ResetAllStats also resets Steam achievements. StoreStats then sends the
        // reset to Steam.
        SteamUserStats.ResetAllStats(true);
        SteamUserStats.StoreStats();
    }
}
