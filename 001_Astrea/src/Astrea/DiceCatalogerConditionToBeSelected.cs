/*
 * The event is selectable when any listed die-tier reward action could pay out at least once.
 */
namespace Astrea
{
    using UnityEngine;

    /// <summary>
    /// Event condition to be selected.
    /// </summary>
    [CreateAssetMenu(fileName = "DiceCatalogerConditionToBeSelected", menuName = "Data/BattleSceneSetups/Events/DiceCatalogerConditionToBeSelected", order = 0)]
    public class DiceCatalogerConditionToBeSelected : CustomEventSetupConditionToBeSelected
    {
        [SerializeField]
        private GainByDieTierRewardEventAction[] GainByDieTierRewardEventActions;

        public override bool CheckConditionToBeSelected()
        {
            // Returns true at the first action whose multiplier reaches 1, meaning the pool holds
            // at least diceAmount dice of its tier. An empty array returns false.
            for (int i = 0; i < GainByDieTierRewardEventActions.Length; i++)
            {
                if (GainByDieTierRewardEventActions[i].GetMultiplier() >= 1)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
