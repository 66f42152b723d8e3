/*
 * A ScriptableObject that instantiates map node views from prefabs under a given parent and fills
 * them with NodeViewData. Each Create method picks a prefab and data by node kind. Battles choose
 * between the normal and double-battle enemy prefabs, while bosses and corrupted oracles use data
 * whose BossData matches. Cases with no match fall back to a default view showing a text label.
 * Every view gets a descriptive GameObject name through SetName, and ClearNodeViews destroys all
 * children of a parent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "NodeViewFactory", menuName = "Data/Map/NodeViewFactory")]
    public class NodeViewFactory : ScriptableObject
    {
        [Header("All Node Views")]
        [SerializeField] NodeViewData[] allNodeViews;

        [Header("NodeView Prefabs")]
        [SerializeField] GameObject defaultNodeViewPrefab;
        [SerializeField] GameObject minorNodeViewPrefab;
        [SerializeField] GameObject enemyNodeViewPrefab;
        [SerializeField] GameObject enemyDoubleBattleNodeViewPrefab;
        [SerializeField] GameObject bossNodeViewPrefab;
        [SerializeField] GameObject corruptedOracleNodeViewPrefab;

        [Header("Misc Node Datas")]
        [SerializeField] NodeViewData eventView;
        [SerializeField] NodeViewData brokenShrineView;

        [Header("Battle Node Datas")]
        [SerializeField] NodeViewData battleView;
        [SerializeField] NodeViewData battleHardView;

        [Header("Boss Node Datas")]
        [SerializeField] NodeViewData[] bosses;

        [Header("Corrupted Oracles Node Datas")]
        [SerializeField] NodeViewData[] corruptedOracles;

        [Header("Game Controller")]
        [SerializeField] GameController gameController;

        /// <summary>
        /// Exposes the serialized array itself, so changes to its elements affect this asset.
        /// </summary>
        public NodeViewData[] AllNodeViews => allNodeViews;

        /// <summary>
        /// Instantiates the prefab under the parent's transform and returns its T component, which
        /// is null if the prefab has none.
        /// </summary>
        T InstantiateView<T>(GameObject prefab, GameObject parent) where T : BaseNodeView
        {
            return Object.Instantiate(prefab, parent.transform).GetComponent<T>();
        }

        MinorNodeView InstantiateMinorView(GameObject parent)
        {
            return InstantiateView<MinorNodeView>(minorNodeViewPrefab, parent);
        }

        BossNodeView InstantiateBossView(GameObject parent)
        {
            return InstantiateView<BossNodeView>(bossNodeViewPrefab, parent);
        }

        /// <summary>
        /// Uses the corrupted-oracle prefab but the same BossNodeView component type as bosses.
        /// </summary>
        BossNodeView InstantiateCorruptedOracleView(GameObject parent)
        {
            return InstantiateView<BossNodeView>(corruptedOracleNodeViewPrefab, parent);
        }

        DefaultNodeView InstantiateDefaultView(GameObject parent)
        {
            return InstantiateView<DefaultNodeView>(defaultNodeViewPrefab, parent);
        }

        EnemyNodeView InstantiateEnemyView(GameObject parent)
        {
            return InstantiateView<EnemyNodeView>(enemyNodeViewPrefab, parent);
        }

        EnemyNodeView InstantiateEnemyDoubleBattleView(GameObject parent)
        {
            return InstantiateView<EnemyNodeView>(enemyDoubleBattleNodeViewPrefab, parent);
        }

        /// <summary>
        /// Walks a list of the children from last to first and destroys each one. Unity's Destroy
        /// takes effect at the end of the frame, so the children remain until then.
        /// </summary>
        public void ClearNodeViews(GameObject parent)
        {
            List<Transform> childs = parent.transform.GetChildren();

            for (int i = childs.Count - 1; i >= 0; i--)
            {
                Destroy(childs[i].gameObject);
            }
        }

        /// <summary>
        /// Example: text "Boss" gives a view showing "Boss" named "Node - Default - Boss". Callers
        /// such as CreateViewBoss rename it afterwards.
        /// </summary>
        public INodeView CreateDefaultNodeView(string text, GameObject parent)
        {
            DefaultNodeView nodeView = InstantiateDefaultView(parent);
            nodeView.SetData(text);
            nodeView.SetName($"Node - Default - {text}");
            return nodeView;
        }
        
        public INodeView CreateViewFromRewardOrShop(ClearingReward clearingReward, GameObject parent)
        {
            INodeView nodeView;

            // Rewards with Data get a minor view filled with that data; otherwise a default view
            // shows the reward asset's name. In both cases the name is then replaced with the
            // ClearingReward form.
            if (clearingReward.Data != null)
            {
                nodeView = InstantiateMinorView(parent);
                nodeView.SetData(clearingReward.Data);
            }
            else
            {
                nodeView = CreateDefaultNodeView(clearingReward.name, parent);
            }

            nodeView.SetName($"Node - ClearingReward - {clearingReward.name}");
            return nodeView;
        }

        public INodeView CreateViewBattle(NodeEnum battleEnum, bool isDoubleBattleNode, GameObject parent)
        {
            INodeView nodeView = isDoubleBattleNode?
                InstantiateEnemyDoubleBattleView(parent) : InstantiateEnemyView(parent);
            // BATTLECORRUPTEDORACLE uses battleHardView and the same "Hard" name as BATTLEHARD.
            // Any other value returns a default view labelled "Battle" instead of the instantiated
            // enemy view.
            switch (battleEnum)
            {
                case NodeEnum.BATTLENORMAL:
                    nodeView.SetData(battleView);
                    nodeView.SetName($"Node - Battle - Normal");
                    break;
                case NodeEnum.BATTLEHARD:
                    nodeView.SetData(battleHardView);
                    nodeView.SetName($"Node - Battle - Hard");
                    break;
                case NodeEnum.BATTLECORRUPTEDORACLE:
                    nodeView.SetData(battleHardView);
                    nodeView.SetName($"Node - Battle - Hard");
                    break;
                default:
                    nodeView = CreateDefaultNodeView("Battle", parent);
                    nodeView.SetName($"Node - Battle");
                    break;
            }

            return nodeView;
        }

        public INodeView CreateViewBoss(CorruptedAnimalData boss, GameObject parent)
        {
            string nameNodeView = $"Node - Boss - {boss.CorruptedAnimalName}";

            // An entry must match BossData, and then its asset name must fit the build. In a demo
            // build only names containing "Demo" qualify; otherwise only names without it. For
            // example, with entries "X" and "X Demo" sharing one boss, a demo build uses "X Demo".
            // The first qualifying entry wins.
            for (int i = 0; i < bosses.Length; i++)
            {
                if (boss == bosses[i].BossData)
                {
                    if (this.gameController.IsDemo)
                    { 
                        if (!bosses[i].name.Contains("Demo"))
                            continue;
                    }
                    else
                    { 
                        if (bosses[i].name.Contains("Demo"))
                            continue;
                    }

                    BossNodeView nodeView = InstantiateBossView(parent);
                    nodeView.SetData(bosses[i]);
                    nodeView.SetName(nameNodeView);
                    return nodeView;
                }
            }

            // No qualifying entry falls back to a default view labelled "Boss", still named after
            // the boss.
            INodeView defaultView = CreateDefaultNodeView("Boss", parent);
            defaultView.SetName(nameNodeView);
            return defaultView;
        }

        /// <summary>
        /// Applies the same matching and demo filter as CreateViewBoss without instantiating
        /// anything, and returns null when no entry qualifies.
        /// </summary>
        public NodeViewData GetNodeViewBoss(CorruptedAnimalData boss)
        {
            for (int i = 0; i < bosses.Length; i++)
            {
                if (boss == bosses[i].BossData)
                {
                    if (this.gameController.IsDemo)
                    { 
                        if (!bosses[i].name.Contains("Demo"))
                            continue;
                    }
                    else
                    { 
                        if (bosses[i].name.Contains("Demo"))
                            continue;
                    }
                    return bosses[i];
                }
            }
            return null;
        }

        public INodeView CreateViewCorruptedOracle(CorruptedAnimalData corruptedOracle, GameObject parent)
        {
            string nameNodeView = $"Node - Corrupted Oracle - {corruptedOracle.CorruptedAnimalName}";

            // No demo filter applies here; the first corruptedOracles entry whose BossData matches
            // is used.
            for (int i = 0; i < corruptedOracles.Length; i++)
            {
                if (corruptedOracle == corruptedOracles[i].BossData)
                {
                    BossNodeView nodeView = InstantiateCorruptedOracleView(parent);
                    nodeView.SetData(corruptedOracles[i]);
                    nodeView.SetName(nameNodeView);
                    return nodeView;
                }
            }

            INodeView defaultView = CreateDefaultNodeView("Corrupted Oracle", parent);
            defaultView.SetName(nameNodeView);
            return defaultView;
        }

        /// <summary>
        /// Every random event node uses the minor prefab with the shared eventView data.
        /// </summary>
        public INodeView CreateViewEvent(GameObject parent)
        {
            MinorNodeView nodeView = InstantiateMinorView(parent);
            nodeView.SetData(eventView);
            nodeView.SetName($"Node - Event");
            return nodeView;
        }

        /// <summary>
        /// Every non-random event uses brokenShrineView; eventSetup only supplies the EventName
        /// part of the GameObject name.
        /// </summary>
        public INodeView CreateViewNotRandomEvent(ButtonCustomEventSetup eventSetup, GameObject parent)
        {
            MinorNodeView nodeView = InstantiateMinorView(parent);
            nodeView.SetData(brokenShrineView);
            nodeView.SetName($"Node - NotRandomEvent - {eventSetup.EventName}");
            return nodeView;
        }

        /// <summary>
        /// Serializable pairing of a string key with a NodeViewData.
        /// </summary>
        [System.Serializable]
        class RewardAndShopKeyPair
        {
            public string Key;
            public NodeViewData NodeViewData;
        }
    }
}
