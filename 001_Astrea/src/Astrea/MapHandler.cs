/*
 * Builds and tracks the map for one run, and turns the player's choice of node into the next scene
 * to load. PopulateMap seeds Unity's Random with the run seed plus the area index, then fills
 * map.MapLevels from the current area's levels: battle levels, fixed or shuffled locations, and a
 * boss level last. MapPlayerTracker holds the player's position as area, level and node indexes,
 * and CurrentNodeData reads the map through those indexes. NodePressed stores the new position,
 * lets SetBattleScene pick the reward and scene setup, then either grants the reward on the map or
 * saves and leaves the map. PopulateMap must run for the current area before CurrentNodeData,
 * NodePressed or SetBattleScene are used, because they index into the generated levels.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DemiLib;
using FMODUnity;
using GalreNia;
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MapHandler", menuName = "Data/Handlers/MapHandler")]
    public class MapHandler : ScriptableObject
    {
        [Header("Map Player Tracker")]
        [SerializeField] MapPlayerTracker mapPlayerTracker;
        public MapPlayerTracker MapPlayerTracker => mapPlayerTracker;
        public int CurrentNodeIndex => GetCurrentNodeIndex();
        /// <summary>
        /// Node index -1 means the player has not picked a node yet; it is read as 0 so lookups
        /// land on the level's first node. CurrentAreaLevelIndex gets no such fallback.
        /// </summary>
        int GetCurrentNodeIndex()
        {
            int index = mapPlayerTracker.CurrentNodeIndex;
            if (index == -1)
            {
                Debug.Log($"------ GetCurrentNodeIndex trying to get a -1 index. Fallback to index 0 --------");
                index = 0;
            }
            return index;
        }

        /// <summary>
        /// True right after ResetMapToNewArea or OnResetToStartRunState, which both set the level
        /// index to -1.
        /// </summary>
        public bool IsStartingNewArea => CurrentAreaLevelIndex == -1;
        public int CurrentAreaLevelIndex
        {
            get
            {
                return mapPlayerTracker.CurrentAreaLevelIndex;
            }
        }

        public int CurrentAreaIndex
        {
            get
            {
                return mapPlayerTracker.CurrentAreaIndex;
            }
        }

        public bool IsOnAstreasHeart => CurrentAreaIndex == 3;
        /// <summary>
        /// Needs CurrentAreaLevelIndex to be a valid map level; a node index of -1 is read as 0
        /// through GetCurrentNodeIndex.
        /// </summary>
        public NodeData CurrentNodeData => map.MapLevels[CurrentAreaLevelIndex].NodeDatas[CurrentNodeIndex];

        /// <summary>
        /// Unlike IsStartingNewArea, this also requires area 0 and reads the raw node index, so a
        /// node index of 0 returns false.
        /// </summary>
        public bool IsPlayerAtTheBeginningOfTheFirstChapterMap()
        {
            return CurrentAreaIndex == 0 && CurrentAreaLevelIndex == -1 && mapPlayerTracker.CurrentNodeIndex == -1;
        }

        [Header("Map")]
        [HorizontalLine()]
        [SerializeField] Map map;
        public Map Map => map;
        [SerializeField] MapHistory mapHistory;
        public MapHistory MapHistory => mapHistory;
        /// <summary>
        /// Not serialized, so it starts empty and is only filled by PopulateBattleIndexes.
        /// </summary>
        [System.NonSerialized] List<int> battleIndexes = new List<int>();

        public AreaEnum CurrentArea => GetCurrentAreaEnum();
        public MapPaths MapPaths;
        
        [Header("Areas")]
        [SerializeField] AreaEnum[] areaOrder;
        [SerializeField] AreaEnum firstTimePlayingAreaEnum;
        /// <summary>
        /// On a non-demo run, area 0 uses the first-time area until the save records a pass through
        /// the sentinel shop. Every other case uses areaOrder[CurrentAreaIndex]. PopulateMap reads
        /// CurrentArea many times, so this choice decides what is generated.
        /// </summary>
        public AreaEnum GetCurrentAreaEnum()
        {
            if (!gameController.IsDemo && CurrentAreaIndex == 0 && !saveSystem.IsPassedTroughSentinelShopFirstTime())
            {
                return firstTimePlayingAreaEnum;
            }
            else
            {
                return areaOrder[CurrentAreaIndex];
            }
        }

        [Header("Reward")]
        [SerializeField] ClearingReward currentReward;
        public ClearingReward CurrentReward => currentReward;
        [SerializeField] ClearingReward normalBattleReward;
        [SerializeField] ClearingReward hardBattleReward;
        [SerializeField] ClearingReward corruptedOracleBattleReward;
        [SerializeField] ClearingReward bossBattleReward;
        [SerializeField] ClearingRewardsList clearingRewardsList;

        [Header("Events")]
        [SerializeField] CustomEventSetup currentCustomEventSetup;
        public CustomEventSetup CurrentCustomEventSetup => currentCustomEventSetup;
        [SerializeField] CustomEventSetupsList customEventSetupsList;

        [Header("Battle Scene Setup")]
        [SerializeField] BattleSceneSetup currentBattleSceneSetup;
        public BattleSceneSetup CurrentBattleSceneSetup => currentBattleSceneSetup;
        [SerializeField] BattleSetup battleSetup;
        [SerializeField] EventSetup eventSetup;
        [SerializeField] RewardSetup rewardSetup;
        [SerializeField] ShopSetup shopSetup;
        [SerializeField] TutorialSetup tutorialSetup;
        /// <summary>
        /// When true, SetBattleScene returns at once and keeps whatever reward and setup were set
        /// by hand, as SetEventDebug does.
        /// </summary>
        [SerializeField] bool overrideSetBattleScene = false;

        [Header("Current Battle")]
        [SerializeField] BattleCorruptedAnimals currentBattle;

        [Header("Game Events")]
        [SerializeField] BoolEvent OnToggleMap;
        [SerializeField] VoidEvent OnGoToMapAlreadyOnMap;

        [Header("Assets")]
        [SerializeField] SaveSystem saveSystem;
        [SerializeField] GameController gameController;
        public GameController GameController => gameController;
        [SerializeField] PlayerProgressionData playerProgressionData;

        [Header("Difficulty Level")]
        [SerializeField] DifficultyLevel astreaLevel;
        [SerializeField] DifficultyLevel anomalyLevel;

        [Header("First Time Playing with Moonie")]
        [SerializeField] Location starShardLocation;

        [Header("Demo")]
        [SerializeField] AreaEnum normalArea1AreaEnum;
        [SerializeField] AreaEnum demoArea1AreaEnum;
        public bool CorruptionSourceBattle => currentBattle.IsCorruptionSourceBattle();
        public bool CorruptionSourceBattleIgnorePositioning => currentBattle.IsCorruptionSourceBattleIgnoreCorruptionSourcePositioning();
        public bool IsAlwaysSpawnInTheMiddleBattle => currentBattle.IsAlwaysSpawnInTheMiddleBattle();
        /// <summary>
        /// Both checks read CurrentNodeData, so they need a valid current level.
        /// </summary>
        public bool BossBattle => CurrentNodeData.NodeEnum == NodeEnum.BATTLEBOSS;
        public bool CorruptedOracleBattle => CurrentNodeData.NodeEnum == NodeEnum.BATTLECORRUPTEDORACLE;
        public List<int> BattleIndexes => battleIndexes;
        /// <summary>
        /// Callbacks added through AddOnLastShopNodeExit. NodePressed runs them once when the
        /// player moves to a different level, then clears them. PopulateMap also clears them, so
        /// they never carry over to a new map.
        /// </summary>
        System.Action OnLastNodeExit;
        /// <summary>
        /// These checks compare references to the setup assets, so they reflect the last assignment
        /// made by SetBattleScene or one of the setters.
        /// </summary>
        public bool IsShopSetup
        {
            get
            {
                return currentBattleSceneSetup == shopSetup;
            }
        }

        public bool IsBattleSetup
        {
            get
            {
                return currentBattleSceneSetup == battleSetup;
            }
        }

        public bool IsEventSetup
        {
            get
            {
                return currentBattleSceneSetup == eventSetup;
            }
        }

        public bool IsTutorialSetup
        {
            get
            {
                return currentBattleSceneSetup == tutorialSetup;
            }
        }

        /// <summary>
        /// The tracker is reset to -1/-1 and moved to the next area, capped at 3, which is the
        /// index IsOnAstreasHeart checks. Example: from area 3 the index stays 3. The new area
        /// index must be set before PopulateMap, because both the random seed and CurrentArea
        /// depend on it.
        /// </summary>
        public void ResetMapToNewArea()
        {
            mapPlayerTracker.CurrentNodeIndex = -1;
            mapPlayerTracker.CurrentAreaLevelIndex = -1;
            mapPlayerTracker.CurrentAreaIndex = Mathf.Min(CurrentAreaIndex + 1, 3);
            saveSystem.SaveMapPlayerTrackerRepeatedEvents();
            mapHistory.SetupNextAreaAndSaveMapHistory();
            PopulateMap();
            if (IsOnAstreasHeart)
            {
                anomalyLevel.UnsubscribeDifficultyLevelEveryXTurnsEffect();
            }

            ReferenceSingleton<AnalyticsManager>.Instance.StarShardsPerAreaAnalytics(false);
        }

        [Button()]
        public void PopulateMap()
        {
            Debug.Log("-----PopulateMap-----");
            // Dropped so that exit callbacks registered against the previous map cannot fire on
            // this one.
            OnLastNodeExit = null;
            if (IsOnAstreasHeart)
            {
                astreaLevel.InitializeAstreasHeartLevelAreaOrder(areaOrder);
            }

            map.MapLevels.Clear();
            List<string> battlePackageNamesAlreadyPicked = new List<string>();
            // The same run seed and area index always give the same map, so regenerating after a
            // reload rebuilds identical levels.
            RandomUtilities.SetUnityEngineRandomInitStateSeed(ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.GetSeed() + CurrentAreaIndex);
            // Read once here, before the loop, so every level in this call sees the same value.
            bool alreadyPlayedCharacterBefore = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.IsStartingStarBlessingAndDiceUnlocked();
            for (int index = 0; index < CurrentArea.AreaLevels.Length - 1; index++)
            {
                if (gameController.IsDemo)
                {
                    if (index <= 1 && (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter == playerProgressionData.MoonieCharacter && playerProgressionData.FirstTimePlayingWithMoonieDemo || ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter == playerProgressionData.CellariusCharacter && playerProgressionData.FirstTimePlayingWithCellariusDemo))
                    {
                        continue;
                    }
                }
                else if (CurrentAreaIndex == 0 && !alreadyPlayedCharacterBefore && index <= 1)
                {
                    continue;
                }

                // battlePackageNamesAlreadyPicked is shared by all levels in this call, so a
                // battle package is not placed twice within one area.
                PopulateMapLevel(index, battlePackageNamesAlreadyPicked);
            }

            PopulateBossLevel();
            PopulateBattleIndexes();

            // For areas 1 and 2, a tracker position that points past the regenerated map is pulled
            // back inside it. Example: 5 map levels and a saved level index of 7 becomes 4 if the
            // save says the player is on a battle, and 3 otherwise. The node index is then capped
            // to the last node of that level.
            if (mapPlayerTracker.CurrentAreaIndex == 1 || mapPlayerTracker.CurrentAreaIndex == 2)
            {
                if (mapPlayerTracker.CurrentAreaLevelIndex > map.MapLevels.Count - 1)
                {
                    if (saveSystem.IsOnBattle())
                    {
                        mapPlayerTracker.CurrentAreaLevelIndex = map.MapLevels.Count - 1;
                    }
                    else
                    {
                        mapPlayerTracker.CurrentAreaLevelIndex = map.MapLevels.Count - 2;
                    }
                }

                if (mapPlayerTracker.CurrentAreaLevelIndex > -1 && mapPlayerTracker.CurrentNodeIndex > map.MapLevels[mapPlayerTracker.CurrentAreaLevelIndex].NodeDatas.Count - 1)
                {
                    mapPlayerTracker.CurrentNodeIndex = map.MapLevels[mapPlayerTracker.CurrentAreaLevelIndex].NodeDatas.Count - 1;
                }
            }
        }

        /// <summary>
        /// Adds one MapLevel built from area level `index`. It takes one of four paths: pure battle
        /// levels, a single fixed location, the star shard replacement in area 0, or shuffled
        /// locations.
        /// </summary>
        void PopulateMapLevel(int index, List<string> battlePackageNamesAlreadyPicked)
        {
            MapLevel currentMapLevel = new MapLevel();
            map.MapLevels.Add(currentMapLevel);
            AreaLevel currentAreaLevel = CurrentArea.AreaLevels[index];

            //Artificial Locations
            List<AreaLevelEnum> artificialAreaLevelEnums = new List<AreaLevelEnum>();
            artificialAreaLevelEnums.Add(AreaLevelEnum.FIRST);
            artificialAreaLevelEnums.Add(AreaLevelEnum.SECOND);
            artificialAreaLevelEnums.Add(AreaLevelEnum.THIRD);
            artificialAreaLevelEnums.Add(AreaLevelEnum.SHUFFLE);
            artificialAreaLevelEnums.Add(AreaLevelEnum.BOSS);
            // These level kinds contain only battle nodes. One empty node is created per normal
            // and hard battle. Example: 2 normal and 1 hard gives 3 nodes. The battle methods
            // write into the NodeData objects they pop, so those objects must be the ones stored
            // in currentMapLevel.
            if (artificialAreaLevelEnums.Contains(currentAreaLevel.AreaLevelEnum))
            {
                int nodeAmount = currentAreaLevel.BattleNormalAmount + currentAreaLevel.BattleHardAmount;
                for (int n = 0; n < nodeAmount; n++)
                {
                    currentMapLevel.NodeDatas.Add(new NodeData());
                }

                List<NodeData> nodeDatas = currentMapLevel.NodeDatas.Duplicate();
                // Normal battles are assigned before hard ones, and both take nodes from the same
                // working list, so no node is filled twice.
                PopulateNormalBattle(battlePackageNamesAlreadyPicked, currentAreaLevel, nodeDatas);
                PopulateHardBattle(battlePackageNamesAlreadyPicked, currentAreaLevel, nodeDatas);
                return;
            }

            // A fixed level is always a single node, built from the first location in the list.
            if (currentAreaLevel.AreaLevelEnum == AreaLevelEnum.FIXEDLOCATION)
            {
                NodeData nodeData = new NodeData();
                nodeData = currentAreaLevel.Locations[0].GetNodeData();
                currentMapLevel.NodeDatas.Add(nodeData);
                return;
            }

            // In area 0, area level 3 becomes the star shard location. On a non-demo run this
            // needs character XP of 0 and a recorded pass through the sentinel shop. In the demo
            // it applies the first time playing Moonie or Cellarius. In any other case the level
            // falls through to the shuffled path.
            if (CurrentAreaIndex == 0 && index == 3)
            {
                //should play this event
                if (!gameController.IsDemo)
                {
                    if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterProgression.CharacterXP == 0 && saveSystem.IsPassedTroughSentinelShopFirstTime())
                    {
                        currentMapLevel.NodeDatas.Add(starShardLocation.GetNodeData());
                        return;
                    }
                }
                else if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter == playerProgressionData.MoonieCharacter && playerProgressionData.FirstTimePlayingWithMoonieDemo || ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter == playerProgressionData.CellariusCharacter && playerProgressionData.FirstTimePlayingWithCellariusDemo)
                {
                    currentMapLevel.NodeDatas.Add(starShardLocation.GetNodeData());
                    return;
                }
            }

            // Each location becomes one node, in shuffled order. A RandomLocation is resolved to a
            // concrete location and redrawn while it repeats one already picked. That check only
            // covers the current level, because locationsAlreadyPicked is created fresh for each
            // level.
            List<Location> locations = ArrayExtensions.DuplicateAsList(currentAreaLevel.Locations);
            locations.Shuffle();
            List<Location> locationsAlreadyPicked = new List<Location>();
            for (int nodeAmount = 0; nodeAmount < locations.Count; nodeAmount++)
            {
                NodeData nodeData = new NodeData();
                Location location = locations[nodeAmount];
                if (location is RandomLocation)
                {
                    var randomLocation = location as RandomLocation;
                    location = randomLocation.GetLocation();
                    while (locationsAlreadyPicked.Contains(location))
                    {
                        location = randomLocation.GetLocation();
                    }
                    locationsAlreadyPicked.Add(location);
                }
                nodeData = location.GetNodeData();

                //If it is an ambush event, we select 1 fixed battle for it.
                if (nodeData.NodeEnum == NodeEnum.EVENT && nodeData.Event.Contains("Ambush"))
                {
                    // The event name decides the pool: names with "Hard" use the area's hard
                    // shuffle pool. Other names use the normal shuffle pool, or, when that pool is
                    // empty, the normal battles of every area level except the boss.
                    List<BattleCorruptedAnimals> battlesToChooseFrom = new List<BattleCorruptedAnimals>();
                    if (nodeData.Event.Contains("Hard"))
                    {
                        battlesToChooseFrom.AddRange(CurrentArea.ShuffleHardBattleCorruptedAnimals);
                    }
                    else
                    {
                        if (CurrentArea.ShuffleBattleCorruptedAnimals.Count > 0)
                        {
                            battlesToChooseFrom.AddRange(CurrentArea.ShuffleBattleCorruptedAnimals);
                        }
                        else
                        {
                            battlesToChooseFrom = CurrentArea.GetNormalBattleCorruptedAnimalsFromAreaLevelsButBoss();
                        }
                    }
                    // Draws repeat until the package name is not in the area-wide picked list. The
                    // chosen name is then added to that list, so later levels avoid it too.
                    string packageNamePop = battlesToChooseFrom.PopRandom().name;
                    while (battlePackageNamesAlreadyPicked.Contains(packageNamePop))
                    {
                        packageNamePop = battlesToChooseFrom.PopRandom().name;
                    }
                    battlePackageNamesAlreadyPicked.Add(packageNamePop);
                    nodeData.BattlePackage = packageNamePop;
                }

                currentMapLevel.NodeDatas.Add(nodeData);
            }
        }

        /// <summary>
        /// The area's shared shuffle pool is used when it has entries; otherwise the level's own
        /// battle list is used. Each node stores its reward and battle package by name.
        /// SetBattleScene resolves the reward later through clearingRewardsList.
        /// </summary>
        void PopulateNormalBattle(List<string> battlePackageNamesAlreadyPicked, AreaLevel currentAreaLevel, List<NodeData> nodeDatas)
        {
            List<BattleCorruptedAnimals> battlesToChooseFrom = new List<BattleCorruptedAnimals>();
            if (CurrentArea.ShuffleBattleCorruptedAnimals.Count > 0)
            {
                battlesToChooseFrom = CurrentArea.ShuffleBattleCorruptedAnimals.Duplicate();
            }
            else
            {
                battlesToChooseFrom = currentAreaLevel.BattleCorruptedAnimals.Duplicate();
            }

            for (int nodeAmount = 0; nodeAmount < currentAreaLevel.BattleNormalAmount; nodeAmount++)
            {
                string packageNamePop = battlesToChooseFrom.PopRandom().name;
                while (battlePackageNamesAlreadyPicked.Contains(packageNamePop))
                {
                    packageNamePop = battlesToChooseFrom.PopRandom().name;
                }

                battlePackageNamesAlreadyPicked.Add(packageNamePop);
                NodeData nodeData = nodeDatas.PopFirst();
                nodeData.Reward = normalBattleReward.name;
                nodeData.NodeEnum = NodeEnum.BATTLENORMAL;
                List<MapLevel> maps = map.MapLevels;
                nodeData.BattlePackage = packageNamePop;
            }
        }

        /// <summary>
        /// Runs only when the level asks for hard battles, and always draws from the area's hard
        /// shuffle pool. If the level's CorruptedOracleBattle flag is set, every hard node in it
        /// becomes a corrupted-oracle battle with that reward instead.
        /// </summary>
        void PopulateHardBattle(List<string> battlePackageNamesAlreadyPicked, AreaLevel currentAreaLevel, List<NodeData> nodeDatas)
        {
            if (currentAreaLevel.BattleHardAmount > 0)
            {
                List<BattleCorruptedAnimals> battlesToChooseFrom = new List<BattleCorruptedAnimals>();
                battlesToChooseFrom = CurrentArea.ShuffleHardBattleCorruptedAnimals.Duplicate();
                for (int nodeAmount = 0; nodeAmount < currentAreaLevel.BattleHardAmount; nodeAmount++)
                {
                    string packageNamePop = battlesToChooseFrom.PopRandom().name;
                    while (battlePackageNamesAlreadyPicked.Contains(packageNamePop))
                    {
                        packageNamePop = battlesToChooseFrom.PopRandom().name;
                    }

                    battlePackageNamesAlreadyPicked.Add(packageNamePop);
                    NodeData nodeData = nodeDatas.PopRandom();
                    if (currentAreaLevel.CorruptedOracleBattle)
                    {
                        nodeData.Reward = corruptedOracleBattleReward.name;
                        nodeData.NodeEnum = NodeEnum.BATTLECORRUPTEDORACLE;
                    }
                    else
                    {
                        nodeData.Reward = hardBattleReward.name;
                        nodeData.NodeEnum = NodeEnum.BATTLEHARD;
                    }

                    nodeData.BattlePackage = packageNamePop;
                }
            }
        }

        /// <summary>
        /// Builds a one-node level from the battles of the area's last level. With the double-boss
        /// difficulty active and outside area 3, a second package is drawn from the same pool.
        /// Because the first draw is popped, the second comes from what remains. That name goes
        /// into the run data and is saved at once.
        /// </summary>
        void PopulateBossLevel()
        {
            MapLevel mapLevel = new MapLevel();
            map.MapLevels.Add(mapLevel);
            NodeData bossNodeData = new NodeData();
            bossNodeData.Reward = bossBattleReward.name;
            bossNodeData.NodeEnum = NodeEnum.BATTLEBOSS;
            List<BattleCorruptedAnimals> battlesToChooseFrom = CurrentArea.AreaLevels.Last().BattleCorruptedAnimals.Duplicate();
            bossNodeData.BattlePackage = battlesToChooseFrom.PopRandom().name;
            if (!IsOnAstreasHeart && anomalyLevel.IsDoubleBossDifficultyLevelActive())
            {
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.HiddenAnomalyLevelSecondBossPackageName = battlesToChooseFrom.PopRandom().name;
                saveSystem.SaveHiddenAnomalyLevelSecondBossPackageName();
            }
            mapLevel.NodeDatas.Add(bossNodeData);
        }

        /// <summary>
        /// Collects the map level indexes whose first node has a battle package and is not an
        /// EVENT. Ambush events carry a package but are excluded. Only node 0 of each level is
        /// checked, so a level counts by its first node alone.
        /// </summary>
        public void PopulateBattleIndexes()
        {
            battleIndexes.Clear();
            for (int i = 0; i < map.MapLevels.Count; i++)
            {
                NodeData nodeData = map.MapLevels[i].NodeDatas[0];
                if (nodeData.BattlePackage != "" && nodeData.NodeEnum != NodeEnum.EVENT)
                {
                    battleIndexes.Add(i);
                }
            }
        }

        /// <summary>
        /// Unlike PopulateBattleIndexes, this count includes EVENT nodes that carry a battle
        /// package, such as ambushes.
        /// </summary>
        int GetBattleAmount()
        {
            int battlesAmount = 0;
            for (int i = 0; i < map.MapLevels.Count; i++)
            {
                if (map.MapLevels[i].NodeDatas[0].BattlePackage != "")
                {
                    battlesAmount += 1;
                }
            }

            return battlesAmount;
        }

        /// <summary>
        /// The tracker is updated before SetBattleScene because that method reads CurrentNodeData.
        /// Picking another node on the same level neither fires the exit callbacks nor saves the
        /// tracker. If the reward skips the battle scene, it is granted on the map. Otherwise the
        /// save is marked as on-battle and the map is left.
        /// </summary>
        public void NodePressed(int nodeIndex, int areaLevelIndex)
        {
            bool isMovingNodes = false;
            if (mapPlayerTracker.CurrentAreaLevelIndex != areaLevelIndex)
            {
                isMovingNodes = true;
                if (OnLastNodeExit != null)
                {
                    OnLastNodeExit();
                }
                OnLastNodeExit = null;
            }
            mapPlayerTracker.CurrentNodeIndex = nodeIndex;
            mapPlayerTracker.CurrentAreaLevelIndex = areaLevelIndex;
            SetBattleScene();
            if (currentReward != null && currentReward.DontGoToBattleScene)
            {
                currentReward.ResetRewardsCounter();
                currentReward.GetReward();
                OnGoToMapAlreadyOnMap.Raise();
            }
            else
            {
                saveSystem.SaveOnBattle(true);
                // Joystick interaction is turned off before leaving the map, but only when a
                // joystick is the active input.
                if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                {
                    ReferenceSingleton<InputManager>.Instance.SetJoystickInteractionEnabled(false);
                }
                ReferenceSingleton<CoroutineHandler>.Instance.Run(ExitMapCoroutine());
            }

            if (isMovingNodes)
            {
                saveSystem.SaveLastRunTotalTime();
                saveSystem.SaveMapPlayerTracker(true , true);
            }
        }

        /// <summary>
        /// Scene loading starts at once, while the map is hidden 5 frames later through the
        /// coroutine handler. The 0.2 second wait is the last step and has nothing after it.
        /// </summary>
        IEnumerator ExitMapCoroutine()
        {
            Debug.Log("Exiting from map!");
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance,5,delegate{OnToggleMap.Raise(false);});
            //Load scene assets
            CurrentBattleSceneSetup.SetupScene();

            yield return new WaitForSeconds(0.2f);
        }

        /// <summary>
        /// The log message reads CurrentNodeData, so even this path needs a valid current level.
        /// </summary>
        public void ResetCurrentRewardCounter()
        {
            if (currentReward != null)
                currentReward.ResetRewardsCounter();
            else
                Debug.Log($"Trying to reset Current Reward counter and Current Reward is null. Seed {ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.GetSeed()}, CurrentNodeIndex {CurrentNodeIndex}, CurrentAreaLevelIndex {CurrentAreaLevelIndex}, CurrentAreaIndex {CurrentAreaIndex}, Reward {CurrentNodeData.Reward}");

        }

        /// <summary>
        /// Returns the tracker to area 0 with no level or node and empties the map without
        /// generating a new one. PopulateMap must run before the node getters are used again.
        /// </summary>
        public void OnResetToStartRunState()
        {
            map.MapLevels.Clear();
            mapHistory.OnResetToStartRunState();
            mapPlayerTracker.CurrentNodeIndex = -1;
            mapPlayerTracker.CurrentAreaLevelIndex = -1;
            mapPlayerTracker.CurrentAreaIndex = 0;
        }

        public void SetBattleScene()
        {
            if (overrideSetBattleScene)
            {
                return;
            }

            // Battle, reward and shop nodes get their reward by name. An empty name keeps the
            // previous currentReward.
            if (CurrentNodeData.Reward != string.Empty)
            {
                currentReward = clearingRewardsList.GetClearingReward(CurrentNodeData.Reward);
            }

            // Node kinds outside these lists leave both the reward and the scene setup as they
            // were.
            List<NodeEnum> battleNodes = new List<NodeEnum>();
            battleNodes.Add(NodeEnum.BATTLENORMAL);
            battleNodes.Add(NodeEnum.BATTLEHARD);
            battleNodes.Add(NodeEnum.BATTLEBOSS);
            battleNodes.Add(NodeEnum.BATTLECORRUPTEDORACLE);
            if (battleNodes.Contains(CurrentNodeData.NodeEnum))
            {
                currentBattleSceneSetup = battleSetup;
            }
            else if (CurrentNodeData.NodeEnum == NodeEnum.EVENT || CurrentNodeData.NodeEnum == NodeEnum.NOTRANDOMEVENT)
            {
                // Events always use the normal battle reward, which replaces any reward resolved
                // from the node above.
                currentReward = normalBattleReward;
                currentCustomEventSetup = customEventSetupsList.GetCustomEventSetups(CurrentNodeData.Event);

                EventLocation firstEventlocation = null;
                // Finds the first EventLocation, scanning area levels in order. Its pool is used
                // to replace an event whose selection condition is not met.
                for (int i = 0; i < CurrentArea.AreaLevels.Length; i++)
                {
                    List<Location> locations = CurrentArea.AreaLevels[i].Locations.ToList().FindAll(location => location is EventLocation);
                    if (locations.Count > 0)
                    {
                        firstEventlocation = locations.First() as EventLocation;
                    }
                    if (firstEventlocation != null)
                    {
                        break;
                    }
                }

                //It should try to pick an event that its condition is being met, otherwise it is gonna try to get another one
                if (firstEventlocation != null)
                {
                    // Reseeding with the same map seed used by PopulateMap makes the replacement
                    // draw repeatable for this area and run.
                    if (!currentCustomEventSetup.CheckConditionToBeSelected())
                    {
                        //It should use the seed of the map
                        RandomUtilities.SetUnityEngineRandomInitStateSeed(ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.GetSeed() + CurrentAreaIndex);
                    }
                    while (!currentCustomEventSetup.CheckConditionToBeSelected())
                    {
                        currentCustomEventSetup = firstEventlocation.GetCustomEventSetup();
                        // The chosen name is written back into the node, so later reads of
                        // CurrentNodeData.Event give the replacement event.
                        CurrentNodeData.Event = currentCustomEventSetup.name;
                    }
                }
                currentBattleSceneSetup = eventSetup;
            }
            else if (CurrentNodeData.NodeEnum == NodeEnum.REWARD)
            {
                currentBattleSceneSetup = rewardSetup;
            }
            else if (CurrentNodeData.NodeEnum == NodeEnum.SHOP)
            {
                currentBattleSceneSetup = shopSetup;
            }
        }

        public void SetOverrideSetBattleScene(bool value)
        {
            overrideSetBattleScene = value;
        }

        /// <summary>
        /// The new reward's counter is reset before it becomes current. A null reward is stored
        /// without a reset. When goToEndOfBattleState is true, the game moves to the end-of-battle
        /// state.
        /// </summary>
        public void SetClearingReward(ClearingReward clearingReward, bool goToEndOfBattleState = true)
        {
            if (clearingReward != null)
            {
                clearingReward.ResetRewardsCounter();
            }
            currentReward = clearingReward;
            if (goToEndOfBattleState)
            {
                ReferenceSingleton<GameStateManager>.Instance.SetEndOfBattleStateWithQueueLockFalse();
            }
        }

        public void SetBattleSceneSetupToBattle()
        {
            currentBattleSceneSetup = battleSetup;
        }

        public void SetBattleSceneSetupToReward()
        {
            currentBattleSceneSetup = rewardSetup;
        }

        /// <summary>
        /// Adds the current reward's counter as a final digit group, or "0" when there is no
        /// reward. Example: area 2, level 3, node 1 and counter 4 give "200"+"3"+"1"+"4" =
        /// "200314", which is added to the run seed.
        /// </summary>
        public int GetSeedWithCurrentMapPlayerTrackerAndCurrentClearingRewardCount()
        {
            string clearingRewardCounter = "0";
            if (currentReward != null)
            {
                clearingRewardCounter = currentReward.RewardsCounter.ToString();
            }
            string indexesConcatenated = GetIndexesConcatenated() + clearingRewardCounter;
            //We need to include CurrentAreaLevelIndex = -1 as 0 and CurrentNodeIndex = -1 as 0 in the node indexing (Ex: We are in the shop before entering the map)
            return ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.GetSeed() + int.Parse(indexesConcatenated);
        }

        /// <summary>
        /// Joins the indexes as text, not as a sum. Example: area 1, level 0, node 2 gives
        /// "100"+"0"+"2" = "10002". In area 0 before any node is picked, the result is "000", which
        /// parses to 0.
        /// </summary>
        string GetIndexesConcatenated()
        {
            string indexesConcatenated = "";
            indexesConcatenated += (CurrentAreaIndex * 100).ToString();
            indexesConcatenated += (CurrentAreaLevelIndex == -1 ? 0 : CurrentAreaLevelIndex).ToString();
            indexesConcatenated += (CurrentNodeIndex == -1 ? 0 : CurrentNodeIndex).ToString();
            return indexesConcatenated;
        }

        /// <summary>
        /// Same as the method above without the reward counter. Example: area 0, level 2, node 1
        /// gives "0"+"2"+"1", so the run seed plus 21.
        /// </summary>
        public int GetSeedWithCurrentMapPlayerTracker()
        {
            string indexesConcatenated = GetIndexesConcatenated();
            //We need to include CurrentAreaLevelIndex = -1 as 0 and CurrentNodeIndex = -1 as 0 in the node indexing (Ex: We are in the shop before entering the map)
            return ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.GetSeed() + int.Parse(indexesConcatenated);
        }

        public void SetTutorialSetup()
        {
            currentBattleSceneSetup = tutorialSetup;
        }

        /// <summary>
        /// Turns on the override, so later SetBattleScene calls, including the one in NodePressed,
        /// keep this event. It stays on until SetOverrideSetBattleScene(false) is called.
        /// </summary>
        public void SetEventDebug(CustomEventSetup customEventSetup)
        {
            SetOverrideSetBattleScene(true);
            currentReward = normalBattleReward;
            currentBattleSceneSetup = eventSetup;
            currentCustomEventSetup = customEventSetup;
        }

        /// <summary>
        /// The action runs once, the next time NodePressed moves the player to a different level.
        /// PopulateMap discards it if it has not run by then.
        /// </summary>
        public void AddOnLastShopNodeExit(System.Action action)
        {
            OnLastNodeExit += action;
        }
    }

    public class BattleIndexes
    {
        public int realIndex;
        public int interpolateIndex;
        public BattleIndexes(int realIndex, int interpolateIndex)
        {
            this.realIndex = realIndex;
            this.interpolateIndex = interpolateIndex;
        }
    }

    /// <summary>
    /// A level or node index of -1 means the player has not entered the area's map yet.
    /// ResetMapToNewArea caps the area index at 3.
    /// </summary>
    [System.Serializable]
    public class MapPlayerTracker
    {
        public int CurrentNodeIndex;
        public int CurrentAreaLevelIndex;
        public int CurrentAreaIndex;
    }

    [System.Serializable]
    public class Map
    {
        public List<MapLevel> MapLevels = new List<MapLevel>();
    }

    [System.Serializable]
    public class MapLevel
    {
        public List<NodeData> NodeDatas = new List<NodeData>();
    }

    /// <summary>
    /// Reward, Event and BattlePackage hold asset names that are resolved through lists elsewhere.
    /// An empty string means none, which PopulateBattleIndexes and SetBattleScene both test for.
    /// </summary>
    [System.Serializable]
    public class NodeData
    {
        public NodeEnum NodeEnum;
        public string Reward = "";
        public string Event = "";
        public string BattlePackage = "";
    }
}
