/*
 * Keeps the mysterious fountain out of selection when neither paid option could be used. One heart
 * disables the lose-heart button, and gold below the shard cost disables the shard button. With 1
 * heart, 30 gold and a cost of 50 this returns false; otherwise the base condition decides.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MysteriousFountainConditionToBeSelected", menuName = "Data/BattleSceneSetups/Events/MysteriousFountainConditionToBeSelected")]
    public class MysteriousFountainConditionToBeSelected : CustomEventSetupConditionToBeSelected
    {
        [Header("Mysterous Fountain")]
        [SerializeField]
        MysteriousFountainLoseStarShardsEventAction mysteriousFountainLoseStarShardsEventAction;

        public override bool CheckConditionToBeSelected()
        {
            if (AssetsReference.Instance.PlayerRunData.CurrentPlayerHearts == 1 && AssetsReference.Instance.PlayerRunData.CurrentGold < mysteriousFountainLoseStarShardsEventAction.LoseStarShardsAmount) return false;
            return base.CheckConditionToBeSelected();
        }
    }
}
