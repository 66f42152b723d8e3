/*
 * Tracks the score XP earned during a run as a list of item-count entries. Battle and Astrea-phase
 * wins add entries as they happen; GetRunScoreXP then adds the end-of-run items, sums count times
 * value, and sorts the list by display priority. OnResetToStartRunState clears the list and the
 * heart counters for a new run. The remaining serializable classes hold the runtime entry, a
 * name-based form of it for saving, and the node-and-area table that maps battle wins to items.
 */
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PlayerScoreXPData", menuName = "Data/ScoreXP/PlayerScoreXPData")]
    public class PlayerScoreXPData : ScriptableObject
    {
        [Header("Score XP Item Datas")]
        [SerializeField] private BattleScoreXPItemDatasNodeEnum[] battleScoreXPItemDatasNodeEnums;
        [SerializeField] private ScoreXPItemData starShardsScoreXPItemData;
        [SerializeField] private ScoreXPItemData heartsSacrificedShrineScoreXPItemData;
        [SerializeField] private ScoreXPItemData heartsLostBattleScoreXPItemData;
        [SerializeField] private ScoreXPItemData astreaFirstPhaseBattleScoreXPItemData;
        [SerializeField] private ScoreXPItemData astreaSecondPhaseBattleScoreXPItemData;
        [SerializeField] private ScoreXPItemData anomalyLevelScoreXPItemData;
        [SerializeField] private ScoreXPItemData astreaLevelScoreXPItemData;

        [Header("Assets")]
        [SerializeField] private MapHandler mapHandler;

        /// <summary>
        /// One entry per distinct item asset; IncreaseScoreXPItemData merges repeats into the
        /// existing entry's count.
        /// </summary>
        public List<ScoreXPItemDataRuntime> ScoreXPItemDatasRuntime;
        public int HeartsSacrificedCounter = 0;

        [NonSerialized][ShowNonSerializedField] public int HeartsLostOnBattleCounter = 0;

        /// <summary>
        /// This adds the end-of-run amounts to the list, so calling it again without
        /// OnResetToStartRunState adds them a second time.
        /// </summary>
        public int GetRunScoreXP()
        {
            IncreaseScoreXPItemData(starShardsScoreXPItemData, ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentGold);
            IncreaseScoreXPItemData(heartsSacrificedShrineScoreXPItemData, HeartsSacrificedCounter);
            IncreaseScoreXPItemData(heartsLostBattleScoreXPItemData, HeartsLostOnBattleCounter);

            // Difficulty items are added only for levels above zero, so runs at level 0 or -1 get
            // no entry.
            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevel > 0)
            {
                IncreaseScoreXPItemData(anomalyLevelScoreXPItemData, ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAnomalyLevel);
            }

            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreaLevel > 0)
            {
                IncreaseScoreXPItemData(astreaLevelScoreXPItemData, ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentRunAstreaLevel);
            }

            int result = 0;
            for (int i = 0; i < ScoreXPItemDatasRuntime.Count; i++)
            {
                // For example, 120 star shards worth 1 each plus 3 battles worth 50 each gives
                // 270; the per-item value is virtual, so a character-specific subclass can change
                // it.
                result += ScoreXPItemDatasRuntime[i].scoreXPItemAmount * ScoreXPItemDatasRuntime[i].scoreXPItemData.GetScoreXPItemValue();
            }

            // Sorting happens after summing because the total does not depend on order; List.Sort
            // is not stable, so entries with equal priority may swap places.
            RearrangeListBasedOnPriorityList();

            return result;
        }

        [Button]
        private void RearrangeListBasedOnPriorityList()
        {
            ScoreXPItemDatasRuntime.Sort(delegate (ScoreXPItemDataRuntime x, ScoreXPItemDataRuntime y)
            {
                return x.scoreXPItemData.PriorityOnScoreXPList.CompareTo(y.scoreXPItemData.PriorityOnScoreXPList);
            });
        }

        [Button]
        public void OnResetToStartRunState()
        {
            ScoreXPItemDatasRuntime.Clear();
            HeartsSacrificedCounter = 0;
            HeartsLostOnBattleCounter = 0;
        }

        public void NonAstreaBattleWonAddScoreXPItemData()
        {
            // The node's type and the current area together select which items a win adds.
            NodeEnum nodeEnum = mapHandler.CurrentNodeData.NodeEnum;
            int areaIndex = mapHandler.CurrentAreaIndex;

            if (nodeEnum == NodeEnum.EVENT)
            {
                // For EVENT nodes the type is taken from the event setup, which must be an
                // AmbushCustomEventSetup; any other setup makes the as-cast null, and reading
                // NodeEnum then throws.
                nodeEnum = (mapHandler.CurrentCustomEventSetup as AmbushCustomEventSetup).NodeEnum;
            }

            for (int i = 0; i < battleScoreXPItemDatasNodeEnums.Length; i++)
            {
                BattleScoreXPItemDatasNodeEnum battleScoreXPItemDatasNodeEnum = battleScoreXPItemDatasNodeEnums[i];
                if (nodeEnum == battleScoreXPItemDatasNodeEnum.nodeEnum)
                {
                    for(int j = 0; j < battleScoreXPItemDatasNodeEnum.battleScoreXPItemDatas.Length; j++)
                    {
                        BattleScoreXPItemDatas battleScoreXPItemDatas = battleScoreXPItemDatasNodeEnum.battleScoreXPItemDatas[j];
                        // Every entry matching both node type and area adds 1, so several matching
                        // entries each count, and no match adds nothing.
                        if (areaIndex == battleScoreXPItemDatas.areaIndex)
                        {
                            IncreaseScoreXPItemData(battleScoreXPItemDatas.scoreXPItemData, 1);
                        }
                    }
                }
            }
        }

        public void AstreaFirstPhaseBattleWon()
        {
            IncreaseScoreXPItemData(astreaFirstPhaseBattleScoreXPItemData, 1);
        }

        public void AstreaSecondPhaseBattleWon()
        {
            IncreaseScoreXPItemData(astreaSecondPhaseBattleScoreXPItemData, 1);
        }

        /// <summary>
        /// An amount of zero is ignored so no empty entry appears; otherwise the amount is added to
        /// the entry holding the same asset reference, or a new entry is appended. Calls with 3 and
        /// then 2 leave one entry with 5.
        /// </summary>
        private void IncreaseScoreXPItemData(ScoreXPItemData scoreXPItemData, int amount)
        {
            if(amount == 0)
            {
                return;
            }

            for (int i = 0; i < ScoreXPItemDatasRuntime.Count; i++)
            {
                if(ScoreXPItemDatasRuntime[i].scoreXPItemData == scoreXPItemData)
                {
                    ScoreXPItemDatasRuntime[i].scoreXPItemAmount += amount;
                    return;
                }
            }

            ScoreXPItemDatasRuntime.Add(new ScoreXPItemDataRuntime(scoreXPItemData, amount));
        }
    }

    [Serializable]
    public class ScoreXPItemDataRuntime
    {
        public ScoreXPItemData scoreXPItemData;
        public int scoreXPItemAmount;

        public ScoreXPItemDataRuntime(ScoreXPItemData scoreXPItemData, int scoreXPItemAmount)
        {
            this.scoreXPItemData = scoreXPItemData;
            this.scoreXPItemAmount = scoreXPItemAmount;
        }
    }

    /// <summary>
    /// Stores entries by asset name, which ScoreXPItemDataList.GetScoreXPItemData can map back to
    /// an asset.
    /// </summary>
    [Serializable]
    public class ScoreXPItemDataRuntimeSaveList
    {
        public List<ScoreXPItemDataRuntimeSave> ScoreXPItemDataRuntimeSave = new List<ScoreXPItemDataRuntimeSave>();
    }

    [Serializable]
    public class ScoreXPItemDataRuntimeSave
    {
        public string scoreXPItemDataName;
        public int scoreXPItemAmount;

        public ScoreXPItemDataRuntimeSave(string scoreXPItemDataName, int scoreXPItemAmount)
        {
            this.scoreXPItemDataName = scoreXPItemDataName;
            this.scoreXPItemAmount = scoreXPItemAmount;
        }
    }

    [Serializable]
    public class BattleScoreXPItemDatasNodeEnum
    {
        public NodeEnum nodeEnum;
        public BattleScoreXPItemDatas[] battleScoreXPItemDatas;
    }

    [Serializable]
    public class BattleScoreXPItemDatas
    {
        public int areaIndex;
        public ScoreXPItemData scoreXPItemData;
    }

    [Serializable]
    public class BattleFastPurificationScoreXPItemDatasNodeEnum
    {
        public NodeEnum[] nodeEnum;
        public ScoreXPItemData battleFastPurificationScoreXPItemData;
    }
}
