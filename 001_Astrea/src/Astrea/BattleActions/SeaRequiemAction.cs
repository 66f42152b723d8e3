/*
 * Purifies a corrupted animal with pierce when its corruption is at or below the action value, and
 * can grant the player a sea requiem effect scaled by a configured increment.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(
        fileName = "SeaRequiemAction",
        menuName = "Data/Battle/Battle Actions/Cellarius/SeaRequiem Action")]
    public class SeaRequiemAction : BattleAction
    {
        [Header("Sea Requiem")]
        [SerializeField] private PurifyAction purifyAction;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] private int seaRequiemIncreaseAmount;
        [SerializeField] private DefaultEffectAction seaRequiemEffectAction;
        public int SeaRequiemIncreaseAmount => seaRequiemIncreaseAmount;
        /// <summary>
        /// True when at least one active corrupted animal has corruption at or below actionValue,
        /// and false for an empty list. The loop checks every animal without stopping early.
        /// </summary>
        public override bool CheckConditionToBeCasted(int actionValue)
        {
            List<GameObject> activeCorruptedAnimals = currentCorruptedAnimals.activeCorruptedAnimals;
            bool attackCorrupted = false;
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                if (activeCorruptedAnimals[i].GetComponent<CorruptionStats>().CurrentCorruption <= actionValue)
                {
                    attackCorrupted = true;
                }
            }
            return attackCorrupted;
        }

        /// <summary>
        /// For example, corruption 3 against actionValue 5 passes, while 6 does not.
        /// </summary>
        public override bool CheckCondition(GameObject target, int actionValue)
        {
            return target.GetComponent<CorruptionStats>().CurrentCorruption <= actionValue;
        }

        public override void CastTargetAmount(GameObject corruptedAnimal, int purifyAmount, GameObject source)
        {
            purifyAction.CastTargetAmountPierce(corruptedAnimal, purifyAmount, source);
        }

        /// <summary>
        /// Applies seaRequiemIncreaseAmount times the count to the player without changing the game
        /// state, so an increment of 2 and a count of 3 apply 6.
        /// </summary>
        public void AddSeaRequiem(int seaRequiemAmount)
        {
            seaRequiemEffectAction.CastTargetAmountNoGameStateChange(
                ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject,
                seaRequiemIncreaseAmount * seaRequiemAmount);
        }
    }
}
