/*
 * Loads JSON mods that change existing sentinels (companions) or add new ones. GetModInfoList
 * wraps each deserialized SentinelModification with its mod id, and LoadModInfoFromMod applies
 * each entry. A name that matches a game companion once spaces are removed gets five modded
 * levels; any other name becomes a new CompanionData registered in the per-character,
 * all-companions and tier lists. InitializeAwake clears modded companions from those lists
 * beforehand, and ModIsLoaded raises OnSentinelModificationModLoaded six frames after loading.
 */
using Astrea.GameElements;
using System;
using System.Collections.Generic;
using Astrea;
using GalreNia;
using GalreNia.Events;
using UnityEngine;

namespace Astrea
{
[CreateAssetMenu(fileName = "SentinelModificationAndNewSentinelMod", menuName = "Mods/SentinelModificationAndNewSentinelMod")]
public class SentinelModificationAndNewSentinelMod : ModBaseJson<SentinelModificationAndNewSentinelMod.SentinelModificationModInfo, SentinelModificationAndNewSentinelMod.SentinelModification>
{
    [Header("Assets")]
    [SerializeField] AllDicesList allDicesList;
    [SerializeField] VoidEvent OnSentinelModificationModLoaded;
    [SerializeField] CharactersList charactersList;
    [SerializeField] CompanionsListsList companionsListsList;
    [SerializeField] CompanionsList allCompanionsList;
    [SerializeField] CompanionsTierListsList companionsTierListsList;
    [SerializeField] EffectsList effectsList;
    const string sentinelsModificationsFolder = @"\SentinelsModifications";

    public override string GetPartModFolder()
    {
        return sentinelsModificationsFolder;
    }

    public override void InitializeAwake()
    {
        companionsListsList.ClearModdedCompanions();
        allCompanionsList.ClearModdedCompanions();
        companionsTierListsList.ClearModdedCompanions();
    }

    /// <summary>
    /// Entries whose JSON deserialized to null are left out; the same list is returned with the new
    /// entry appended.
    /// </summary>
    protected override List<SentinelModificationModInfo> GetModInfoList(List<SentinelModificationModInfo> modInfoList, SentinelModification deserializedObject, string modId)
    {
        SentinelModificationModInfo sentinelModInfo = new SentinelModificationModInfo();
        sentinelModInfo.SetId = modId;
        sentinelModInfo.SentinelModification = deserializedObject;
        if (sentinelModInfo.SentinelModification != null)
        {
            modInfoList.Add(sentinelModInfo);
        }

        return modInfoList;
    }

    protected override bool LoadModInfoFromMod(List<SentinelModificationModInfo> modInfoList, string publishedId)
    {
        bool isModLoaded = false;

        for (int i = 0; i < modInfoList.Count; i++)
        {
            var sentinelModification = modInfoList[i].SentinelModification;
            // The lookup key drops spaces, so "Iron Guard" is looked up as "IronGuard".
            CompanionData existingCompanion = companionsListsList.GetCompanionData(sentinelModification.SentinelName.Replace(" ", ""));

            if (existingCompanion != null)
            {
                // An edit to an existing sentinel needs five levels because
                // SetCompanionLevelsModded indexes levels 0 to 4. A missing or shorter list is
                // skipped with a warning and leaves isModLoaded unchanged.
                if (sentinelModification.SentinelLevels == null || sentinelModification.SentinelLevels.Count < 5)
                {
                    Debug.LogWarning("Sentinel modification for " + sentinelModification.SentinelName + " needs at least 5 SentinelLevels and was skipped.");
                    continue;
                }
                // Modify previous companion from game, without having to duplicate it
                SetCompanionLevelsModded(existingCompanion, sentinelModification);
                isModLoaded = true;
                continue;
            }

            // Failures while building a new sentinel, such as fewer than five SentinelLevels, are
            // caught below, so one bad entry does not stop the rest.
            try
            {
                // Create a new Companion from scratch
                CompanionData newCompanionData = new CompanionData();
                newCompanionData.name = sentinelModification.SentinelName;
                // For example, the name Ember gets the CompanionID EmberModded, while its display
                // name stays Ember.
                newCompanionData.CompanionID = sentinelModification.SentinelName + "Modded";
                newCompanionData.CompanionNameModded = sentinelModification.SentinelName;
                newCompanionData.CompanionDescriptionModded = sentinelModification.SentinelDescription;

                string characterName = sentinelModification.Character;

                // Neutral here will set Any since there's no special difference between both ATM
                if (characterName.ToLower() == "neutral") characterName = "Any";
                
                newCompanionData.Character = charactersList.GetCharacter(characterName);
                newCompanionData.CompanionTier = CompanionTier.COMMON;

                AnimationData animationData = new AnimationData();
                // Sprites are fetched by name: the normal image uses the sentinel's name and the
                // broken one adds Broken, for example Ember and EmberBroken.
                Sprite companionImageSprite = GetSprite(sentinelModification.SentinelName);
                Sprite companionImageBrokenSprite = GetSprite(sentinelModification.SentinelName + "Broken");
                animationData.SetupModded(companionImageSprite, companionImageBrokenSprite);

                newCompanionData.AnimationData = animationData;
                newCompanionData.SetCompendiumItemState(CompendiumItemState.Discovered);

                SetCompanionLevelsModded(newCompanionData, sentinelModification);

                // add
                companionsListsList.GetCompanionsList(newCompanionData.Character).Companions.Add(newCompanionData);
                allCompanionsList.Companions.Add(newCompanionData);
                // Sentinels for Any go to the COMMON tier list and character-bound ones to
                // CHARACTER, even though CompanionTier is set to COMMON for both.
                if (characterName == "Any")
                {
                    companionsTierListsList.GetCompanionsTierList(CompanionTier.COMMON).Companions.Add(newCompanionData);
                }
                else
                {
                    companionsTierListsList.GetCompanionsTierList(CompanionTier.CHARACTER).Companions.Add(newCompanionData);
                }
                isModLoaded = true;

            }
            catch (Exception e)
            {
                // The companion could not be built from this entry, so it is skipped
                Debug.LogException(e);
            }
        }
        // True when at least one entry changed or added a companion.
        return isModLoaded;
    }

    /// <summary>
    /// Builds exactly five levels. At each index, a field the mod leaves blank falls back to the
    /// companion's CompanionLevels entry at that index. A MaxCorruption that is null, empty or "0"
    /// keeps the base value. A null SentinelStartingEffects keeps the base effects, while an empty
    /// list gives none. A blank DieName keeps the base die.
    /// </summary>
    private void SetCompanionLevelsModded(CompanionData companionDataScriptable,SentinelModification sentinelModification) 
    {
        companionDataScriptable.CompanionLevelsModded = new CompanionLevel[5];
        for (int i = 0; i < companionDataScriptable.CompanionLevelsModded.Length; i++)
        {
            var sentinelLevelMod = sentinelModification.SentinelLevels[i];

            int maxCorruption;
            string maxCorruptionStringJson = sentinelLevelMod.MaxCorruption;
            if ((maxCorruptionStringJson != null) && (maxCorruptionStringJson != "") && (maxCorruptionStringJson != "0"))
            {
                maxCorruption = GetActionValueParsed(maxCorruptionStringJson);
            }
            else
            {
                maxCorruption = companionDataScriptable.CompanionLevels[i].MaxCorruption;
            }

            StartingEffect[] startingEffects;
            if (sentinelLevelMod.SentinelStartingEffects == null)
            {
                startingEffects = companionDataScriptable.CompanionLevels[i].StartingEffects;
            }
            else
            {
                startingEffects = new StartingEffect[sentinelLevelMod.SentinelStartingEffects.Count];
                for (int j = 0; j < startingEffects.Length; j++)
                {
                    // Each effect is looked up by name in effectsList, and its amount is parsed
                    // the same way as MaxCorruption.
                    Effect effect = effectsList.GetEffect(sentinelLevelMod.SentinelStartingEffects[j].EffectName);
                    int value = GetActionValueParsed(sentinelLevelMod.SentinelStartingEffects[j].EffectAmount);
                    startingEffects[j] = new StartingEffect(effect, value);
                }
            }

            CompanionDice companionDice;
            string dieName = sentinelLevelMod.DieName;
            if ((dieName != null) && (dieName != ""))
            {
                // Die names get a die suffix, so Spark looks up Sparkdie. The as cast yields null
                // when the dice found is not a CompanionDice.
                companionDice = allDicesList.GetDice(sentinelLevelMod.DieName + "die") as CompanionDice;
            }
            else
            {
                companionDice = companionDataScriptable.CompanionLevels[i].CompanionDice;

            }
            companionDataScriptable.CompanionLevelsModded[i] = new CompanionLevel(maxCorruption, startingEffects, companionDice);
        }
    }

    protected override void ModIsLoaded()
    {
        // Now we will wait a little before executing the callback because the UI of the game is rebuilder
        InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 6, () =>
        {
            OnSentinelModificationModLoaded.Raise();
        });
    }

    #region Classes

    /// <summary>
    /// Serializable shapes of the JSON mod file. MaxCorruption and EffectAmount are strings that go
    /// through GetActionValueParsed, and blank level fields keep the base values.
    /// </summary>
    [Serializable]
    public struct SentinelLevelMod
    {
        public string MaxCorruption;
        public string DieName;

        public List<SentinelStartingEffectsMod> SentinelStartingEffects;
    }

    [Serializable]
    public struct SentinelStartingEffectsMod
    {
        public string EffectName;
        public string EffectAmount;
    }

    [Serializable]
    public class SentinelModification
    {
        public string SentinelName;
        public string SentinelDescription;
        public string Character;

        public List<SentinelLevelMod> SentinelLevels;
    }

    /// <summary>
    /// Pairs one SentinelModification with the id of the mod it came from; GetModInfoList fills
    /// both fields.
    /// </summary>
    [Serializable]
    public class SentinelModificationModInfo
    {
        public string SetId;
        public SentinelModification SentinelModification;
    }
    #endregion
}
}
