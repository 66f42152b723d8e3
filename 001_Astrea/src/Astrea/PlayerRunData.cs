/*
 * Holds one run's state in a ScriptableObject asset: the chosen character, hearts, gold, run
 * levels, shop counters, statistics, tutorial flags and achievement counters. Counters are reset
 * in layers by different callers: OnResetToStartRunState for the whole run,
 * OnResetToStartRunStateBeforeMapPopulate for the run's levels, InitializeBattle per battle and
 * RestartEffectsPerTurnCounters per turn. OnReset runs the per-battle reset and then republishes
 * gold. Gold lives in an Observer<int>, and each change ModifyGold makes is followed by
 * OnModifyGold with the new total as text. Three achievements are handled here: shard spending in
 * ModifyGold, companion progress cleared at run start while locked, and per-die reroll counts.
 */
using System;
using System.Collections.Generic;
using Astrea.RunModifiers;
using FMODUnity;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using SolriTo;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PlayerRunData", menuName = "Data/PlayerRunData")]
    public class PlayerRunData : ScriptableObject
    {
        //Const
        #region Const
        [Header("Current Character")][SerializeField] private Character currentCharacter;
        [SerializeField] private Character anyCharacter;

        [Header("Gold")]
        [SerializeField] private int startingGold;
        [SerializeField] private int startingGoldBuildState;
        /// <summary>
        /// Raised with the current gold total converted to a string, never with the delta.
        /// </summary>
        [SerializeField] private StringEvent OnModifyGold;
        /// <summary>
        /// On gains, the gain VFX is spawned from the pool at this transform's position.
        /// </summary>
        [SerializeField] private TransformReference starShardsTransformReference;
        [SerializeField] private GameObject gainStarShardsVFX;
        [SerializeField] private EventReference gainStarShardsSFX;
        
        [SerializeField] private EventReference spendStarShardsSFX;
        
        [Header("Achievements")]
        [SerializeField] private AchievementData shardSpenderAchievementData;
        [SerializeField] private SaveSystem saveSystem;
        [SerializeField] private GottatinkeremallAchievementData gottatinkeremallAchievementData;
        [SerializeField] private AchievementData denyingDestinyAchievementData;
        
        #endregion
        //Runtime
        #region Runtime
        
        [Header("Runtime")][HorizontalLine(2, EColor.Black)]
        public int CurrentPlayerHearts;
        /// <summary>
        /// Both are set in OnResetToStartRunState, where current hearts start equal to the maximum.
        /// </summary>
        public int CurrentPlayerMaxHearts;
        /// <summary>
        /// Incremented by the one-line methods further down and zeroed in OnResetToStartRunState.
        /// </summary>
        public int SentinelShopOrRewardTimesVisitedCounter;
        public int DestroyDiceShopItemBoughtCounter;
        public int DuplicateDiceShopItemBoughtCounter;

        public bool AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase;

        #region Level Map Runtime

        /// <summary>
        /// -1 means OnResetToStartRunStateBeforeMapPopulate has not set a value yet; the properties
        /// below count both -1 and 0 as inactive.
        /// </summary>
        public int CurrentRunAnomalyLevel = -1;
        public int CurrentRunAstreaLevel = -1;
        public string HiddenAnomalyLevelSecondBossPackageName;
        public bool HiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss;

        #endregion

        #region Runtime Statistics

        [Header("Runtime: Statistics")]
        public int StarShardsSpentAmount;
        public int DiceFacesForgedAmount;
        public int DiceDestroyedAmount;
        public int DiceDuplicatedAmount;
        public int VirtuesUsedAmount;


        #endregion

        #region Runtime Achievements

        [Header("Runtime: Achievements")]
        public int HighestPurification;
        /// <summary>
        /// NonSerialized, so it is not stored in the asset; zeroed every turn in
        /// RestartEffectsPerTurnCounters.
        /// </summary>
        [NonSerialized] public int DiceUsedAmount;

        #endregion
        #region Runtime Warnings and Tutorials

        [Header("Tutorial Run and Warnings")][HorizontalLine(2, EColor.Black)]
        public bool DisableSentinelDiceTutorialRunWarning;
        public bool SentinelShopTutorialShowed;
        public bool HandLimitWarningShowedInThisRun;
        public bool HandFullWarningShowedInThisRun;

        #endregion

        #region Runtime Not Serialized Achievements

        /// <summary>
        /// None of these NonSerialized counters is written into the asset; each is zeroed either
        /// per battle in InitializeBattle or per turn in RestartEffectsPerTurnCounters.
        /// </summary>
        [NonSerialized]public int EnhancedDiceAmount;
        [NonSerialized]public int ConvertedDiceAmount;
        [NonSerialized]public int CorruptedTimesAmount;
        [NonSerialized]public int VirtuesUsedAmountAchievement;
        [NonSerialized]public int RearmedSentinelAmount;
        [NonSerialized]public int RepairedSentinelAmount;
        [NonSerialized]public int BrokenSentinelAmount;
        [NonSerialized]public int RecycledSentinelAmount;
        [NonSerialized]public int ApianSkyFallAmount;
        [NonSerialized]public int RandomPurifyAmount;
        [NonSerialized]public int DodgeInARowAmount;
        [NonSerialized]public int OrbsMovedAmount; // por turno
        [NonSerialized]public int GoddessVerdictAmount;
        [NonSerialized]public int AstriumActivatedAmount;
        [NonSerialized]public int CosmicOrbCastedAmount;
        /// <summary>
        /// Unlike OrbsMovedAmount, this one is zeroed only in InitializeBattle, so it counts across
        /// all turns of a battle.
        /// </summary>
        [NonSerialized]public int OrbsMovedWholeBattleAmount;
        [NonSerialized]public int RerolledDiceAmount;
        [NonSerialized]public int ShuffledPoolAmount;

        /// <summary>
        /// One entry per distinct die rerolled, each holding its reroll count for the Denying
        /// Destiny check.
        /// </summary>
        [NonSerialized] public List<RerolledDiceInstance> RerolledDiceInstances = new List<RerolledDiceInstance>();

        [Serializable]
        public class RerolledDiceInstance
        {
            public int rerolledAmount;
            public DiceInstance diceInstance;

            public RerolledDiceInstance(int rerolledAmount, DiceInstance diceInstance)
            {
                this.rerolledAmount = rerolledAmount;
                this.diceInstance = diceInstance;
            }
        }

        #endregion

        #region Gold Properties

        /// <summary>
        /// Holds 100 until OnResetToStartRunState or SetGold assigns a value.
        /// </summary>
        private Observer<int> currentGold = new Observer<int>(100);

        public Character CurrentCharacter => currentCharacter;
        public CharacterProgression CurrentCharacterProgression => currentCharacter.CharacterProgression;
        public int CurrentCharacterCurrentAnomalyLevel => CurrentCharacterProgression.CurrentAnomalyLevel;

        public bool CurrentRunAnomalyLevelActive => CurrentRunAnomalyLevel > 0;
        
        public int CurrentCharacterCurrentAstreaLevel => CurrentCharacterProgression.CurrentAstreaLevel;
        public bool CurrentRunAstreasHeartEnabled => CurrentRunAstreaLevel > 0;
     
        public Character AnyCharacter => anyCharacter;

        public AchievementData ShardSpenderAchievementData => shardSpenderAchievementData;
        public int CurrentGold => currentGold.Value;
        public Observer<int> CurrentGoldObserver => currentGold;
        /// <summary>
        /// For example, 2 rearmed plus 3 repaired gives 5.
        /// </summary>
        public int RearmedAndRepairedSentinelAmount => RearmedSentinelAmount + RepairedSentinelAmount;



        #endregion

        #endregion
        //Character Selection
        #region Character Selection

        public void SetCurrentCharacter(Character character)
        {
            currentCharacter = character;
        }
        
        #endregion


        #region Run Reset

        public void OnReset()
        {
            // Only the per-battle counters are reset here; run totals, gold and hearts stay
            // untouched.
            InitializeBattle();
                                              
            // A ScriptableObject cannot run coroutines, so the delayed gold broadcast runs on the
            // CoroutineHandler instance after 0.1 seconds.
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.1f, new UnityAction(
                                      () =>
                                      {
                                          OnModifyGold.Raise(CurrentGold.ToString());
                                      }));;
        }
        
        [Button()]
        public void OnResetToStartRunState()
        {
            // A heart modifier takes precedence over the character's starting hearts; with a
            // modifier amount of 2, the run begins at 2 of 2 hearts.
            CurrentPlayerMaxHearts = ReferenceSingleton<RunModifiersManager>.Instance.HeartModificationRunModifier != null ? 
                                         ReferenceSingleton<RunModifiersManager>.Instance.HeartModificationRunModifier.RunModifierVariableAmount : 
                                         currentCharacter.StartingHearts;
            CurrentPlayerHearts = CurrentPlayerMaxHearts;
            
            // The StellarHeritage modifier sets the starting gold instead of startingGold; while
            // it is present, ModifyGold also ignores gains.
            currentGold.Value =  ReferenceSingleton<RunModifiersManager>.Instance.StellarHeritageRunModifier != null ? 
                                    ReferenceSingleton<RunModifiersManager>.Instance.StellarHeritageRunModifier.RunModifierVariableAmount : 
                                    startingGold;

            // Run-wide shop counters and statistics restart at zero.
            SentinelShopOrRewardTimesVisitedCounter = 0;
            DestroyDiceShopItemBoughtCounter = 0;
            DuplicateDiceShopItemBoughtCounter = 0;
            HighestPurification = 0;
            DiceFacesForgedAmount = 0;
            DiceDestroyedAmount = 0;
            DiceDuplicatedAmount = 0;
            VirtuesUsedAmount = 0;
            StarShardsSpentAmount = 0;

            AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase = false;

            Debug.Log("AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase: " + AstreaFirstPhaseDefeatedStartBattleOnAstreaSecondPhase.ToString());
            
            //Se não desbloqueado limpar
            if (!gottatinkeremallAchievementData.IsUnlocked())
            {
                // Companion progress is kept only once the achievement is unlocked; otherwise the
                // list restarts every run.
                gottatinkeremallAchievementData.gottatinkeremallCompanionsCollectedList.Clear();
            }
            
            DisableSentinelDiceTutorialRunWarning = saveSystem.IsSentinelTutorialWarningPlayed();
            SentinelShopTutorialShowed = saveSystem.IsSentinelShopTutorialShowed();
            HandLimitWarningShowedInThisRun = false;
            HandFullWarningShowedInThisRun = false;
        }
        
        public void OnResetToStartRunStateBeforeMapPopulate()
        {
            // Daily runs ignore the character's progression: no anomaly level, and an Astrea level
            // of 1 only when the Astrea's Heart modifier is active.
            if (ReferenceSingleton<AssetsReference>.Instance.GameController.IsDailyRun)
            {
                CurrentRunAnomalyLevel = 0;
                CurrentRunAstreaLevel = ReferenceSingleton<RunModifiersManager>.Instance.AstreasHeartActive ? 1 : 0;
            }
            else
            {
                // Otherwise both run levels are copied from the character's progression.
                CurrentRunAnomalyLevel = CurrentCharacterCurrentAnomalyLevel;
                CurrentRunAstreaLevel = CurrentCharacterCurrentAstreaLevel;
            }
            
            // The hidden-level second-boss name and its flag are cleared before the map is
            // populated.
            HiddenAnomalyLevelSecondBossPackageName = "";
            HiddenAnomalyLevelFirstBossDefeatedStartBattleOnSecondBoss = false;
        }


        public void InitializeBattle()
        {
            EnhancedDiceAmount = 0;
            ConvertedDiceAmount = 0;
            RearmedSentinelAmount = 0;
            RepairedSentinelAmount = 0;
            BrokenSentinelAmount = 0;
            RecycledSentinelAmount = 0;
            CorruptedTimesAmount = 0;
            RerolledDiceAmount = 0;
            ShuffledPoolAmount = 0;
            RandomPurifyAmount = 0;
            GoddessVerdictAmount = 0;
            DodgeInARowAmount = 0;
            OrbsMovedWholeBattleAmount = 0;
            CosmicOrbCastedAmount = 0;
        }

        public void RestartEffectsPerTurnCounters()
        {
            // Per-turn counters; OrbsMovedWholeBattleAmount and the other battle counters wait for
            // InitializeBattle.
            ApianSkyFallAmount = 0;
            OrbsMovedAmount = 0;
            DiceUsedAmount = 0;

            // While the achievement is locked, reroll tracking restarts every turn, so only
            // rerolls of the same die within one turn count toward it.
            if (!denyingDestinyAchievementData.IsUnlocked())
            {
                RerolledDiceInstances.Clear();
            }
            
          
            // The run statistic VirtuesUsedAmount is reset in OnResetToStartRunState; only the
            // per-turn achievement counter is zeroed here.
            VirtuesUsedAmountAchievement = 0;
            AstriumActivatedAmount = 0;
        }

        #endregion


        #region Gold

        /// <summary>
        /// Positive amounts are gains and everything else, zero included, is treated as spending; a
        /// zero amount still raises OnModifyGold and plays the spend SFX.
        /// </summary>
        public void ModifyGold(int amount)
        {
            if (amount > 0)
            {
                // Gains are dropped entirely, with no VFX, SFX, change or event, while the Crimsom
                // vault omen is active or StellarHeritage is present.
                if (!ReferenceSingleton<MiscOmensHandler>.Instance.IsCrimsomVaultActive() && 
                    ReferenceSingleton<RunModifiersManager>.Instance.StellarHeritageRunModifier == null)
                {
                    ReferenceSingleton<PoolHandler>.Instance.GetObject(gainStarShardsVFX.name, starShardsTransformReference.value.position, 4);
                    ReferenceSingleton<SFXHandler>.Instance.PlaySFX(gainStarShardsSFX);
                    
                    // StarShower doubles the gain, so a gain of 15 adds 30.
                    if (ReferenceSingleton<RunModifiersManager>.Instance.StarShowerRunModifier)
                    {
                        amount *= 2;
                    }

                   
                    
                    
                    currentGold.Value += amount;
                    OnModifyGold.Raise(CurrentGold.ToString());
                }
            }
            else
            {
                StarShardsSpentAmount += Mathf.Abs(amount);
                
                // The threshold is checked after adding: with a threshold of 100 and 95 already
                // spent, spending 10 reaches 105 and unlocks the achievement.
                if (!shardSpenderAchievementData.IsUnlocked() &&
                    StarShardsSpentAmount >= shardSpenderAchievementData.AchievementVariableAmount)
                {
                    saveSystem.DeleteStarShardsSpentAmountSaveString();
                    shardSpenderAchievementData.Unlock(true);
                }

                // Adding the negative amount lowers the total; no floor at zero is applied here.
                currentGold.Value += amount;

                OnModifyGold.Raise(CurrentGold.ToString());
                ReferenceSingleton<SFXHandler>.Instance.PlaySFX(spendStarShardsSFX);
            }

            
            
        }

        /// <summary>
        /// Unlike ModifyGold, this raises no OnModifyGold event and plays no sound.
        /// </summary>
        public void SetGold(int newGold)
        {
            currentGold.Value = newGold;
        }

        #endregion


        #region Sentinel Shop or Reward

        public void SentinelShopOrRewardVisited()
        {
            SentinelShopOrRewardTimesVisitedCounter++;
        }
        
        #endregion
        
        #region Destroy Dice Shop

        public void DestroyDiceShopItemBought()
        {
            DestroyDiceShopItemBoughtCounter++;
        }
        
        #endregion
        
        #region Duplicate Dice Shop

        public void DuplicateDiceShopItemBought()
        {
            DuplicateDiceShopItemBoughtCounter++;
        }
        
        #endregion

        /// <summary>
        /// -1 and 0 both give 1; any other level gives level + 1, so a run at level 3 yields 4.
        /// </summary>
        public int GetAnomalyLevelUnlockedNumberForUnlockables()
        {
            if (CurrentRunAnomalyLevel == -1)
            {
                return 1;
            }
                
            return CurrentRunAnomalyLevel + 1;
        }
        
        public int GetAstreaLevelUnlockedNumberForUnlockables()
        {
            if (CurrentRunAstreaLevel == -1)
            {
                return 1;
            }
                
            return CurrentRunAstreaLevel + 1;
        }

        /// <summary>
        /// Keeps the maximum seen; lower or equal values are ignored.
        /// </summary>
        public void SetHighestPurification(int newValue)
        {
            if (newValue > HighestPurification)
            {
                HighestPurification = newValue;
            }
        }

        #region Dice Reroll Gambler

        public void AddReroledDiceAmount(int amount)
        {
            RerolledDiceAmount += amount;
        }

        #endregion

        #region Gain Prismantium

        public void AddEnhancedDiceAmount(int amount)
        {
            EnhancedDiceAmount += amount;
        }
        public void AddConvertedDiceAmount(int amount)
        {
            ConvertedDiceAmount += amount;
        }
        #endregion



        #region Denying Destiny Achievement

        
        /// <summary>
        /// Returns at once if the achievement is already unlocked, and stops part-way through the
        /// list as soon as one die unlocks it.
        /// </summary>
        public void DiceInstanceRerolledListAndCheckAchievement(List<DiceInstance> diceInstances)
        {
            if(denyingDestinyAchievementData.IsUnlocked())
                return;
            
            for (int i = 0; i < diceInstances.Count; i++)
            {
                IncreaseDiceInstanceRerolledAndCheckAchievement(diceInstances[i]);

                if (denyingDestinyAchievementData.IsUnlocked())
                {
                    break;
                }
            }
        }

        /// <summary>
        /// For Denying Destiny Achievement
        /// </summary>
        private void IncreaseDiceInstanceRerolledAndCheckAchievement(DiceInstance diceInstance)
        {
            // With a threshold of 3, the first reroll adds an entry at 1, the next raises it to 2,
            // and the one after to 3, which unlocks the achievement and empties the list.
            for (int i = 0; i < RerolledDiceInstances.Count; i++)
            {
                if (RerolledDiceInstances[i].diceInstance == diceInstance)
                {
                    RerolledDiceInstances[i].rerolledAmount++;

                    if (RerolledDiceInstances[i].rerolledAmount >= denyingDestinyAchievementData.AchievementVariableAmount)
                    {
                        denyingDestinyAchievementData.Unlock(true);
                        RerolledDiceInstances.Clear();
                    }
                    
                    
                    return;
                }
            }
        
            // A new die starts at a count of 1 with no threshold check; only repeat rerolls are
            // compared.
            RerolledDiceInstances.Add(new RerolledDiceInstance(1, diceInstance));
        }

        public void RemoveDiceRerolledFromRerolledDiceInstances(DiceInstance diceInstance)
        {
            if(denyingDestinyAchievementData.IsUnlocked())
                return;
            
            // Removes a single entry, the last one that matches; the add path gives each die at
            // most one entry anyway.
            for (int i = RerolledDiceInstances.Count-1; i >= 0; i--)
            {
                if (RerolledDiceInstances[i].diceInstance == diceInstance)
                {
                    RerolledDiceInstances.RemoveAt(i);
                    return;
                }
            }
        }
            
        #endregion
        
        [Button()]
        public void GainOneHeart()
        {
            // Not capped by CurrentPlayerMaxHearts.
            CurrentPlayerHearts += 1;
        }
    }
}
