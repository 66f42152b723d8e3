/*
 * Map location that produces a reward node, with active run modifiers changing which reward it
 * gives. GetNodeData first checks for an active mysterious-adventure modifier. If one is active,
 * gold locations, and dice locations in a chosen draft pool, are replaced by that modifier's
 * current event location. Otherwise it builds a REWARD node named after GetClearingReward.
 * GetClearingReward checks dice, then gold, then destroy, and falls back to the serialized reward.
 */
using Astrea.RunModifiers;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RewardLocation", menuName = "Data/Map/Reward Location")]
    public class RewardLocation : Location
    {
        [SerializeField, Header("Rewards")] protected ClearingReward clearingReward;
        [SerializeField] private bool goldLocation;
        [SerializeField] private bool destroyLocation;
        [SerializeField, ShowIf("destroyLocation")]
        private ClearingReward destroyOneDieClearingReward;
        public ClearingReward ClearingReward => clearingReward;

        public override NodeData GetNodeData()
        {
            if (RunModifiersManager.Instance.MysteriousAdventureRunModifier != null)
            {
                // The event node data is fetched before either check, so it is built even when
                // neither check applies.
                NodeData nodeData = RunModifiersManager.Instance.MysteriousAdventureRunModifier.GetCurrentEventLocation().GetNodeData();
                DraftDiceRunModifier draftDiceRunModifier = RunModifiersManager.Instance.DraftDiceRunModifier;
                if (goldLocation)
                    return nodeData;
                if (clearingReward is DiceClearingReward && draftDiceRunModifier != null && draftDiceRunModifier.IsTheChosenPool)
                    return nodeData;
            }
            return new NodeData { NodeEnum = NodeEnum.REWARD, Reward = GetClearingReward().name };
        }
        
        public virtual ClearingReward GetClearingReward()
        {
            DraftDiceRunModifier draftDiceRunModifier = RunModifiersManager.Instance.DraftDiceRunModifier;
            OnlySpecificChestRunModifier onlySpecificChestRunModifier = RunModifiersManager.Instance.OnlySpecificChestRunModifier;
            StellarHeritageRunModifier stellarHeritageRunModifier = RunModifiersManager.Instance.StellarHeritageRunModifier;
            // The reward type is checked first, so a gold or destroy location that holds a dice
            // reward takes this branch.
            if (clearingReward is DiceClearingReward)
            {
                // When both modifiers are active, the draft pool's replacement takes priority over
                // the specific-chest reward.
                if (draftDiceRunModifier != null && draftDiceRunModifier.IsTheChosenPool)
                    return draftDiceRunModifier.RewardToChangeOnMap;
                if (onlySpecificChestRunModifier != null)
                    return onlySpecificChestRunModifier.DiceClearingReward;
            }
            else if (goldLocation)
            {
                // Stellar heritage applies only when no draft modifier is active or its pool is
                // not chosen. Even then, an active specific-chest modifier overrides the random
                // pick.
                if (stellarHeritageRunModifier != null && (draftDiceRunModifier == null || (draftDiceRunModifier != null && !draftDiceRunModifier.IsTheChosenPool)))
                {
                    if (onlySpecificChestRunModifier != null)
                        return onlySpecificChestRunModifier.DiceClearingReward;
                    return stellarHeritageRunModifier.DiceClearingRewards.PickRandom();
                }
            }
            else if (destroyLocation)
            {
                // If harsh economy is inactive, control falls through to the plain reward.
                if (RunModifiersManager.Instance.HarshEconomyRunModifier != null)
                    return destroyOneDieClearingReward;
            }

            // Reached when no branch returned, for example when a dice location has neither the
            // draft nor the specific-chest modifier active.
            return clearingReward;
        }

    }
}
