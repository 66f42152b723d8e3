/*
 * Map location that produces a SHOP node named after its reward. A forge becomes a REWARD node for
 * the broken-forge reward when run modifiers supply one. Under the mysterious-adventure modifier,
 * that broken forge instead takes the current event location's node.
 */
using Astrea.RunModifiers;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ShopLocation", menuName = "Data/Map/Shop Location")]
    public class ShopLocation : Location
    {
        [SerializeField, Header("Rewards")] private ClearingReward clearingReward;
        [SerializeField] private ShopEnum shopEnum;

        public override NodeData GetNodeData()
        {
            NodeData nodeData = new NodeData();
            if (shopEnum == ShopEnum.FORGE && RunModifiersManager.Instance.BrokenForgeRunModifierClearingReward != null)
            {
                if (RunModifiersManager.Instance.MysteriousAdventureRunModifier != null)
                    return RunModifiersManager.Instance.MysteriousAdventureRunModifier.GetCurrentEventLocation().GetNodeData();
                nodeData.NodeEnum = NodeEnum.REWARD;
                nodeData.Reward = RunModifiersManager.Instance.BrokenForgeRunModifierClearingReward.name;
            }
            else
            {
                nodeData.NodeEnum = NodeEnum.SHOP;
                nodeData.Reward = clearingReward.name;
            }
            return nodeData;
        }

        /// <summary>
        /// Only FORGE changes the result of GetNodeData; SENTINEL and EPIC always take the shop
        /// path.
        /// </summary>
        public enum ShopEnum
        {
            FORGE,
            SENTINEL,
            EPIC
        }
        
    }
}
