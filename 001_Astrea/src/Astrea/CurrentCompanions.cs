/*
 * Keeps the player's companion roster for a run, as RuntimeCompanion data, together with the
 * companion GameObjects of the current battle in ActiveCompanions and DecayedCompanions.
 * OnResetToStartRunState rebuilds the roster from a debug list, a saved mod sentinel set or random
 * level-0 picks. EndOfBattleInitialize repairs and reorders the battle lists by each companion's
 * PositioningIndex, putting decayed companions back among the active ones. The query methods walk
 * ActiveCompanions and read components on each object; several of them treat index i of
 * ActiveCompanions and runtimeCompanions as the same companion. RuntimeCompanion holds level,
 * starting effects and corruption, and the save classes hold the same data by name.
 */
using GalreNia.Variables;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CurrentCompanions", menuName = "Data/Battle/Companions/Current Companions")]
    public class CurrentCompanions : ScriptableObject
    {
        [Header("Companions List")]
        [SerializeField] private BattleActions.RecycleAction recycleAction;

        [Header("References")]
        [SerializeField] private GameObjectReference companionPanelGameObjectReference;

        [Header("Companion Reward")]
        [SerializeField] private CompanionReward companionReward;

        [Header("Save System")]
        [SerializeField] private SaveSystem saveSystem;

        [Header("Debug")]
        [HorizontalLine(2, EColor.Black)]
        [SerializeField] private bool verbose = false;
        /// <summary>
        /// When true, OnResetToStartRunState copies debugCompanionsList into the roster instead of
        /// loading from the save or picking randomly.
        /// </summary>
        [SerializeField] private bool debugCompanions = false;

        [Header("Runtime Companions")]
        [HorizontalLine(2, EColor.Black)]
        [SerializeField] private List<RuntimeCompanion> runtimeCompanions = new List<RuntimeCompanion>();
        [SerializeField, ShowIf(nameof(debugCompanions))] private List<RuntimeCompanion> debugCompanionsList = new List<RuntimeCompanion>();

        [Header("Editor: Build State")]
        [HorizontalLine(2, EColor.Black)]
        [SerializeField] private List<CompanionData> buildCompanions;

        public List<RuntimeCompanion> RuntimeCompanions => runtimeCompanions;

        /// <summary>
        /// Battle objects of the companions; after EndOfBattleInitialize with decayed companions,
        /// each sits at its PositioningIndex.
        /// </summary>
        public List<GameObject> ActiveCompanions = new List<GameObject>();
        /// <summary>
        /// Companion objects set aside as decayed; during recovery, any holder whose companion is
        /// inactive in the hierarchy is filed here.
        /// </summary>
        public List<GameObject> DecayedCompanions = new List<GameObject>();

        /// <summary>
        /// Clears only the battle object lists; the roster in runtimeCompanions is kept.
        /// </summary>
        public void OnReset()
        {
            ActiveCompanions.Clear();
            DecayedCompanions.Clear();
        }

        /// <summary>
        /// The roster is cleared before reloading, so earlier entries never carry over into a new
        /// run.
        /// </summary>
        public void OnResetToStartRunState()
        {
            runtimeCompanions.Clear();
            if (debugCompanions)
            {
                for (int i = 0; i < debugCompanionsList.Count; i++)
                {
                    runtimeCompanions.Add(new RuntimeCompanion(debugCompanionsList[i]));                 
                }
            }
            else
            {
                LoadCompanions();
            }

            GetCompanionRewardLevelAndUpdateCompanionLevelRewardIntReference();
        }

        /// <summary>
        /// Falls back to LoadDefaultCompanions when the character has no saved set, when the run is
        /// a daily run, when no custom mod matches the saved PublishedId, or when no set in that
        /// mod matches the saved SetId. Otherwise it adds each non-null sentinel of the set at
        /// level 0.
        /// </summary>
        private void LoadCompanions()
        {
            Character character = AssetsReference.Instance.PlayerRunData.CurrentCharacter;
            if(!saveSystem.HasModSentinelsSetBattleSaveKey(character.CharacterName) || AssetsReference.Instance.GameController.IsDailyRun)
            {               
                LoadDefaultCompanions();               
                return;
            }

            SaveSystem.ModSentinelsSetSave modSetInfo = saveSystem.LoadModSentinelsSetBattle(character.CharacterName);
            CharacterCompanions.ModSentinelsSetsInfo mod = character.CharacterCompanions.CustomCompanionsList.Find((a) =>
            {
                return a.PublishedId == modSetInfo.PublishedId;
            });

            if(mod == null)
            {               
                LoadDefaultCompanions();
                return;
            }

            CharacterCompanions.SentinelSetInfo set = mod.SentinelSetInfosList.Find((a) =>
            {
                return a.SetId == modSetInfo.SetId;
            });

            if (set == null)
            {               
                LoadDefaultCompanions();
                return;
            }

            for (int i = 0; i < set.Sentinels.Count; i++)
            {
                if (set.Sentinels[i] != null)
                {
                    RuntimeCompanion runtimeCompanion = recycleAction.GetRuntimeCompanion(0, set.Sentinels[i]);
                    runtimeCompanions.Add(runtimeCompanion);
                }
            }

            //if user equipped just Sentinels Set with less than 2 units, then we set that runtimeCompanion as level 0 until the max starting units of character
            if(runtimeCompanions.Count < 2)
            {
                // Fills from the current count up to StartingCompanionsAmount. Example: a set with
                // one sentinel and a starting amount of 2 adds one random companion. Only these
                // random picks are reported to the achievement tracker.
                for (int i = runtimeCompanions.Count; i < AssetsReference.Instance.PlayerRunData.CurrentCharacter.StartingCompanionsAmount; i++)
                {
                    RuntimeCompanion randomCompanion = recycleAction.GetRuntimeCompanion(0, BattleActions.RandomCompanionEnum.NO_UNKNOWN_DEVICE);
                    runtimeCompanions.Add(randomCompanion);
                    AssetsReference.Instance.PlayerRunData.CurrentCharacter.CharacterAchievement.NewCompanionAcquired(randomCompanion.CompanionData);
                }
            }           
        }

        private void LoadDefaultCompanions()
        {
            // Adds StartingCompanionsAmount random level-0 companions and reports each one to the
            // achievement tracker.
            for (int i = 0; i < AssetsReference.Instance.PlayerRunData.CurrentCharacter.StartingCompanionsAmount; i++)
            {
                RuntimeCompanion randomCompanion = recycleAction.GetRuntimeCompanion(0, BattleActions.RandomCompanionEnum.NO_UNKNOWN_DEVICE);
                runtimeCompanions.Add(randomCompanion);
                AssetsReference.Instance.PlayerRunData.CurrentCharacter.CharacterAchievement.NewCompanionAcquired(randomCompanion.CompanionData);
            }
        }

        public void GetCompanionRewardLevelAndUpdateCompanionLevelRewardIntReference()
        {
            companionReward.GetCompanionRewardLevelAndUpdateCompanionLevelRewardIntReference(false);
        }

        /// <summary>
        /// Drops null entries, rebuilds both lists from the panel holders when they hold fewer
        /// objects than the roster, and then restores order. When any companion is decayed, every
        /// companion is placed at its PositioningIndex in a list presized to the roster count.
        /// Example: roster 2, active [B at index 1], decayed [A at index 0] gives ActiveCompanions
        /// [A, B], and DecayedCompanions ends empty. Each placed companion then gets its own
        /// EndOfBattleInitialize.
        /// </summary>
        public void EndOfBattleInitialize()
        {
            if (ActiveCompanions.Contains(null))
            {
                Debug.Log("-------------CURRENT COMPANIONS END OF BATTLE INITIALIZE: Active Companions with null reference when it shouldnt----------------");
                ActiveCompanions.RemoveNullObjects();
            }

            if (DecayedCompanions.Contains(null))
            {
                Debug.Log("-------------CURRENT COMPANIONS END OF BATTLE INITIALIZE: Decayed Companions with null reference when it shouldnt----------------");
                DecayedCompanions.RemoveNullObjects();
            }

            // Taken before the recovery branch, which clears and refills this copy instead of
            // ActiveCompanions.
            List<GameObject> activeCompanionsDuplicate = ActiveCompanions.Duplicate();

            int rcCount = runtimeCompanions.Count;

            if(ActiveCompanions.Count + DecayedCompanions.Count < rcCount)
            {
                //search for lost references
                Debug.Log("-------------CURRENT COMPANIONS END OF BATTLE INITIALIZE: Companion Amount not right, lost reference on Active or Decayed Companions List. Searching for references----------------");
                activeCompanionsDuplicate.Clear();
                DecayedCompanions.Clear();
                ActiveCompanions.Clear();

                CompanionPanel companionPanel = companionPanelGameObjectReference.value.GetComponent<CompanionPanel>();
                // The true argument lets GetComponentInChildren find inactive companions, so
                // decayed ones can be recovered; only a second holder is checked, and only when
                // the roster holds exactly two.
                GameObject firstHolderCompanion = companionPanel.CompanionHolders.First().GetComponentInChildren<CompanionInitializer>(true).gameObject;
                if (firstHolderCompanion.activeInHierarchy)
                {
                    activeCompanionsDuplicate.Add(firstHolderCompanion);
                }
                else
                {
                    DecayedCompanions.Add(firstHolderCompanion);
                }

                if(runtimeCompanions.Count == 2)
                {
                    GameObject secondHolderCompanion = companionPanel.CompanionHolders[1].GetComponentInChildren<CompanionInitializer>(true).gameObject;
                    if (secondHolderCompanion.activeInHierarchy)
                    {
                        activeCompanionsDuplicate.Add(secondHolderCompanion);
                    }
                    else
                    {
                        DecayedCompanions.Add(secondHolderCompanion);
                    }
                }
            }

            if (DecayedCompanions.Count > 0)
            {
                ActiveCompanions.Clear();
                // Presizing with nulls lets companions be assigned by PositioningIndex in any
                // order; every PositioningIndex must be below the roster count.
                for (int i = 0; i < rcCount; i++)
                {
                    ActiveCompanions.Add(null);
                }

                for (int i = 0; i < activeCompanionsDuplicate.Count; i++)
                {
                    CompanionInitializer copmanionInitializer = activeCompanionsDuplicate[i].GetComponentInChildren<CompanionInitializer>();
                    ActiveCompanions[copmanionInitializer.PositioningIndex] = activeCompanionsDuplicate[i];
                    copmanionInitializer.EndOfBattleInitialize();
                }

                for (int i = 0; i < DecayedCompanions.Count; i++)
                {
                    CompanionInitializer copmanionInitializer = DecayedCompanions[i].GetComponentInChildren<CompanionInitializer>();
                    ActiveCompanions[copmanionInitializer.PositioningIndex] = DecayedCompanions[i];
                    copmanionInitializer.EndOfBattleInitialize();
                }

                DecayedCompanions.Clear();
            }
            else
            {
                // With no decayed companions, the active copy is kept in its existing order and no
                // reindexing happens.
                ActiveCompanions = activeCompanionsDuplicate.Duplicate();
                for (int i = 0; i < ActiveCompanions.Count; i++)
                {
                    ActiveCompanions[i].GetComponentInChildren<CompanionInitializer>().EndOfBattleInitialize();
                }
            }
        }

        /// <summary>
        /// Destroys each companion's skeleton object and its parent holder, skipping null entries,
        /// and then empties both lists.
        /// </summary>
        public void StoreAllCompanions()
        {
            for (int i = 0; i < ActiveCompanions.Count; i++)
            {
                if(ActiveCompanions[i] != null)
                {
                    Destroy(ActiveCompanions[i].GetComponent<SpriteControl>().SkeletonTransform.gameObject);
                    Destroy(ActiveCompanions[i].transform.parent.gameObject);
                }           
            }
            ActiveCompanions.Clear();           
            for (int i = 0; i < DecayedCompanions.Count; i++)
            {
                if (DecayedCompanions[i] != null)
                {
                    Destroy(DecayedCompanions[i].GetComponent<SpriteControl>().SkeletonTransform.gameObject);
                    Destroy(DecayedCompanions[i].transform.parent.gameObject);
                }              
            }
            DecayedCompanions.Clear();
        }

        /// <summary>
        /// Returns true at the first enabled die whose current face action has a mandatory
        /// interaction. The boost die is checked only when boosted, spawned and the basic die is
        /// spawned. Every ActiveCompanions entry must be non-null and carry CompanionAbility.
        /// </summary>
        public bool IsAnyMustUseDice()
        {
            for (int i = 0; i < ActiveCompanions.Count; i++)
            {
                CompanionAbility companion = ActiveCompanions[i].GetComponent<CompanionAbility>();

                if (companion.BasicDiceSpawned)
                {
                    DiceInstance basicDiceInstance = companion.BasicDiceInstance;
                    if (CheckIfCompanionDiceContainsInteractions(basicDiceInstance) && basicDiceInstance.ActionEnabled)
                    {
                        DebugExtensions.DebugLogIfVerbose("Companion has at least 1 must use action", verbose);
                        return true;
                    }

                    if (companion.IsBoosted && companion.BoostDiceSpawned)
                    {
                        DiceInstance boostDieInstance = companion.BoostDiceInstance;
                        if (CheckIfCompanionDiceContainsInteractions(boostDieInstance) && boostDieInstance.ActionEnabled)
                        {
                            DebugExtensions.DebugLogIfVerbose("Companion has at least 1 must use action", verbose);
                            return true;
                        }
                    }
                }
            }

            DebugExtensions.DebugLogIfVerbose("Companion has no must use action", verbose);
            return false;
        }

        /// <summary>
        /// Mirror of IsAnyMustUseDice: a die counts only if its face has no mandatory interaction,
        /// it is action-enabled, and its action passes CheckConditionToBeCasted for a companion
        /// owner.
        /// </summary>
        public bool IsAnyPlayableNonMustUseActions()
        {
            for (int i = 0; i < ActiveCompanions.Count; i++)
            {
                CompanionAbility companion = ActiveCompanions[i].GetComponent<CompanionAbility>();

                if (companion.BasicDiceSpawned)
                {
                    DiceInstance basicDiceInstance = companion.BasicDiceInstance;
                    if (!(CheckIfCompanionDiceContainsInteractions(basicDiceInstance)) && basicDiceInstance.ActionEnabled && basicDiceInstance.ActionFace.BattleAction.CheckConditionToBeCasted(false, DiceOwnerEnum.COMPANION))
                    {
                        DebugExtensions.DebugLogIfVerbose("Companion has at least 1 Playable Non Must Use use action", verbose);
                        return true;
                    }

                    if (companion.IsBoosted && companion.BoostDiceSpawned)
                    {
                        DiceInstance boostDieInstance = companion.BoostDiceInstance;
                        if (!(CheckIfCompanionDiceContainsInteractions(boostDieInstance)) && boostDieInstance.ActionEnabled && boostDieInstance.ActionFace.BattleAction.CheckConditionToBeCasted(false, DiceOwnerEnum.COMPANION))
                        {
                            DebugExtensions.DebugLogIfVerbose("Companion has at least 1 Playable Non Must Use use action", verbose);
                            return true;
                        }
                    }
                }
            }

            DebugExtensions.DebugLogIfVerbose("Companion has no Playable Non Must Use action", verbose);
            return false;
        }

        private bool CheckIfCompanionDiceContainsInteractions(DiceInstance diceInstance)
        {
            return diceInstance.ActionFace.BattleAction.BaseBattleActionData.HasMandatoryBattleActionInteractionEnum();
        }

        /// <summary>
        /// Compares CompanionData by reference, so two levels of the same companion both match.
        /// </summary>
        public bool PlayerHasCompanion(CompanionData companionData)
        {
            for (int i = 0; i < runtimeCompanions.Count; i++)
            {
                if (runtimeCompanions[i].CompanionData == companionData) return true;
            }
            return false;
        }

        public int GetCompanionIndex(RuntimeCompanion runtimeCompanion)
        {
            for (int i = 0; i < runtimeCompanions.Count; i++)
            {
                if (runtimeCompanions[i] == runtimeCompanion) return i;
            }
            return -1;
        }

        /// <summary>
        /// Returns the index the companion was removed from, or -1 if it was not in the roster.
        /// </summary>
        public int RemoveCompanion(RuntimeCompanion runtimeCompanion)
        {
            int index = -1;
            for (int i = 0; i < runtimeCompanions.Count; i++)
            {
                if (runtimeCompanions[i] == runtimeCompanion)
                {
                    index = i;
                    runtimeCompanions.RemoveAt(i);
                }
            }
            return index;
        }

        /// <summary>
        /// Requires ActiveCompanions to line up with runtimeCompanions by index and to be at least
        /// as long; the float corruption is truncated to an int.
        /// </summary>
        public void UpdateCompanionCurrentCorruption()
        {
            for (int i = 0; i < runtimeCompanions.Count; i++)
            {
                runtimeCompanions[i].SetCurrentCorruption((int)ActiveCompanions[i].GetComponent<CompanionCorruptionStats>().CurrentCorruption);
            }
        }

        /// <summary>
        /// Returns the first entry that is not the given object, or null when the list is empty or
        /// every entry is that object.
        /// </summary>
        public GameObject GetOtherCompanion(GameObject companion)
        {
            for (int i = 0; i < ActiveCompanions.Count; i++)
            {
                if (ActiveCompanions[i] != companion)
                {
                    return ActiveCompanions[i];
                }
            }
            return null;
        }
        
        public int IsCompanionsWithAfflictionGetAmount()
        {
            int amount = 0;
            for (int i = 0; i < ActiveCompanions.Count; i++)
            {
                amount += ActiveCompanions[i].GetComponent<UnitEffects>().IsAfflictionActiveGetAmount();
            }
            return amount;
        }
        
        public int IsCompanionsWithEffectGetAmount(Effect effect)
        {
            int amount = 0;
            for (int i = 0; i < ActiveCompanions.Count; i++)
            {
                amount += ActiveCompanions[i].GetComponent<UnitEffects>().IsEffectActiveGetAmount(effect, false);
            }
            return amount;
        }

        public void EnemyOvercorruptedActiveCompanionEffectWithSource(GameObject source)
        {
            for (int i = 0; i < ActiveCompanions.Count; i++)
            {
                ActiveCompanions[i].GetComponent<CompanionEffects>().EnemyOvercorruptedIsLockOnAndAutoTurretActiveActivateWithSource(source);
            }
        }

        /// <summary>
        /// A roster of fewer than two always returns false; any level below 4 fails the check.
        /// </summary>
        public bool IsAllCompanionsOnMaxLevelAndHasTwoCompanions()
        {
            if(runtimeCompanions.Count < 2)
            {
                return false;
            }

            for (int i = 0; i < runtimeCompanions.Count; i++)
            {
                if (runtimeCompanions[i].CompanionLevel < 4) return false;
            }
            return true;
        }

        /// <summary>
        /// Removes from a copy the objects whose roster entry is at level 4 exactly, going
        /// backwards so that earlier indexes stay valid. It returns the single object left, if
        /// exactly one is left. Example: levels [4, 2] with objects [A, B] return B; [4, 4] and [2,
        /// 2] return null.
        /// </summary>
        public GameObject IsOneCompanionAlreadyOnMaxLevelGetTheOtherCompanion()
        {
            List<GameObject> activeCompanionsDuplicate = ActiveCompanions.Duplicate();

            for (int i = runtimeCompanions.Count-1; i >= 0; i--)
            {
                if(runtimeCompanions[i].CompanionLevel == 4)
                {
                    activeCompanionsDuplicate.RemoveAt(i);
                }
            }          

            if(activeCompanionsDuplicate.Count == 1)
            {
                return activeCompanionsDuplicate.First();
            }

            return null;
        }

        public void StoreCompanionsDice()
        {
            for (int i = 0; i < ActiveCompanions.Count; i++)
            {
                ActiveCompanions[i].GetComponent<UnitsDiceActivation>().StoreDice();
            }
        }

        /// <summary>
        /// Keeps the roster at most two long; when it is full, the new companion replaces the last
        /// entry.
        /// </summary>
        public void AddCompanion(RuntimeCompanion runtimeCompanion)
        {
            if(runtimeCompanions.Count < 2)
            {
                runtimeCompanions.Add(runtimeCompanion);
            }
            else
            {
                runtimeCompanions[runtimeCompanions.Count-1] = runtimeCompanion;     
            }
        }

        /// <summary>
        /// Below two entries, positionIndex must lie between 0 and the count for the insert; at two
        /// entries, the companion replaces the entry at positionIndex.
        /// </summary>
        public void InsertCompanion(RuntimeCompanion runtimeCompanion, int positionIndex)
        {
            if (runtimeCompanions.Count < 2)
            {
                runtimeCompanions.Insert(positionIndex,runtimeCompanion);
            }
            else
            {
                runtimeCompanions[positionIndex] = runtimeCompanion;
            }
        }

        /// <summary>
        /// Gathers the dice that each active companion's GetDiceInstancesToRoll(false) returns, in
        /// ActiveCompanions order.
        /// </summary>
        public List<DiceInstance> GetSentinelsDiceInstances()
        {
            List<DiceInstance> allActiveCompanionDice = new List<DiceInstance>();
            for (int i = 0; i < ActiveCompanions.Count; i++)
            {
                allActiveCompanionDice.AddRange(ActiveCompanions[i].GetComponent<CompanionAbility>().GetDiceInstancesToRoll(false));
            }
            return allActiveCompanionDice;
        }

        /// <summary>
        /// A threshold of 0 or less counts every active companion, since an affliction amount is
        /// compared with &gt;=.
        /// </summary>
        public int GetCompanionsWithAtLeastXAfflictionAmount(int afflictionToCompareAmount)
        {
            int amount = 0;
            for (int i = 0; i < ActiveCompanions.Count; i++)
            {
                if(ActiveCompanions[i].GetComponent<UnitEffects>().IsAfflictionActiveGetAmount() >= afflictionToCompareAmount)
                {
                    amount++;
                }
            }
            return amount;
        }
    }

    [System.Serializable]
    public class RuntimeCompanion
    {
        /// <summary>
        /// Compared by reference in PlayerHasCompanion.
        /// </summary>
        public CompanionData CompanionData;
        public int CompanionLevel;
        /// <summary>
        /// Base effects of the current level; UpdateStartingEffectsCompanionUpgraded replaces them,
        /// while StartingEffectsAdded is kept.
        /// </summary>
        public List<StartingEffect> StartingEffects = new List<StartingEffect>();
        public List<StartingEffect> StartingEffectsAdded = new List<StartingEffect>();
        public int CurrentCorruption;

        public void SetCompanionData(CompanionData companionData)
        {
            this.CompanionData = companionData;
        }

        public void SetCompanionLevel(int companionLevel)
        {
            this.CompanionLevel = companionLevel;
        }

        public void SetCurrentCorruption(int currentCorruption)
        {
            CurrentCorruption = currentCorruption;
        }

        public void AddStartingEffect(StartingEffect startingEffect)
        {
            StartingEffectsAdded.Add(startingEffect);
        }

        /// <summary>
        /// Reads the level by list index, so level must be a valid index into GetCompanionLevels.
        /// </summary>
        public List<StartingEffect> GetStartingEffects(int level)
        {
            return CompanionData.GetCompanionLevels()[level].StartingEffects.DuplicateAsList();
        }

        /// <summary>
        /// Builds fresh StartingEffect objects from the base effects and then merges the added
        /// effects by Effect. A match passes its amount to IncreaseEffectAmount on every matching
        /// entry; an added effect with no match is appended. Because appended entries join the list
        /// being searched, a second added entry for the same effect merges into the first.
        /// </summary>
        public List<StartingEffect> GetCombinedEffects()
        {          
            List<StartingEffect> dupStartingEffects = new List<StartingEffect>();
            for (int i = 0; i < StartingEffects.Count; i++)
            {
                StartingEffect dupStartEff = StartingEffects[i];
                dupStartingEffects.Add(new StartingEffect(dupStartEff.Effect, dupStartEff.EffectAmount));
            }

            for (int i = 0; i < StartingEffectsAdded.Count; i++)
            {
                bool modified = false;
                StartingEffect startEffToCheck = StartingEffectsAdded[i];
                for (int j = 0; j < dupStartingEffects.Count; j++)
                {
                    StartingEffect startEff = dupStartingEffects[j];
                    if (startEffToCheck.Effect == startEff.Effect)
                    {
                        startEff.IncreaseEffectAmount(startEffToCheck.EffectAmount);
                        modified = true;
                    }
                }

                if (!modified)
                {
                    dupStartingEffects.Add(new StartingEffect(startEffToCheck.Effect, startEffToCheck.EffectAmount));
                }
            }
            return dupStartingEffects;
        }

        public void UpdateStartingEffectsCompanionUpgraded(int newLevel)
        {
            StartingEffects = GetStartingEffects(newLevel);
        }

        /// <summary>
        /// Copies level and both effect lists but resets CurrentCorruption to 0.
        /// </summary>
        public RuntimeCompanion(RuntimeCompanion runtimeCompanion)
        {
            this.CompanionData = runtimeCompanion.CompanionData;
            this.CompanionLevel = runtimeCompanion.CompanionLevel;
            CurrentCorruption = 0;
            StartingEffects = runtimeCompanion.StartingEffects.Duplicate();
            StartingEffectsAdded = runtimeCompanion.StartingEffectsAdded.Duplicate();
        }

        /// <summary>
        /// companionLevel selects the level entry by index; the added effects list starts empty.
        /// </summary>
        public RuntimeCompanion(CompanionData companionData, int companionLevel)
        {
            this.CompanionData = companionData;
            this.CompanionLevel = companionLevel;
            CurrentCorruption = 0;
            StartingEffects = companionData.GetCompanionLevels()[companionLevel].StartingEffects.DuplicateAsList();
            StartingEffectsAdded = new List<StartingEffect>();
        }

        /// <summary>
        /// Both lists go through Duplicate on the way in; corruption starts at 0.
        /// </summary>
        public RuntimeCompanion(CompanionData companionData, int companionLevel, List<StartingEffect> startingEffects, List<StartingEffect> startingEffectsAdded)
        {
            this.CompanionData = companionData;
            this.CompanionLevel = companionLevel;
            CurrentCorruption = 0;
            StartingEffects = startingEffects.Duplicate();
            StartingEffectsAdded = startingEffectsAdded.Duplicate();
        }
    }

    [System.Serializable]
    public class RuntimeCompanionSaveList
    {
        public List<RuntimeCompanionSave> RuntimeCompanions = new List<RuntimeCompanionSave>();
    }

    [System.Serializable]
    public class RuntimeCompanionSave
    {
        public string CompanionDataName;
        public int CompanionLevel;
        public List<StartingEffectSave> StartingEffectSaves = new List<StartingEffectSave>();
        public int CurrentCorruption;
    }

    [System.Serializable]
    public class StartingEffectSave
    {
        public string EffectName;
        public int EffectAmount;
    }
}
