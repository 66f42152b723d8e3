/*
 * Event action that, when pressed, asks the shared dice pool for its starter-tier dice and removes
 * one copy of each entry returned. It reads both the pool and the starter tier through the
 * AssetsReference singleton.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DestroyAllStarterDieEventAction", menuName = "Data/BattleSceneSetups/Events/EventActions/DestroyAllStarterDieEventAction", order = 0)]
    public class DestroyAllStarterDieEventAction : EventAction
    {
        public override void ExecuteAction(EventButton eventButton)
        {
            var dicesToDestroy = AssetsReference.Instance.DicePool.GetAllDiceFromSpecificTier(AssetsReference.Instance.StarterDieTier);

            for (int i = 0; i < dicesToDestroy.Count; i++)
            {
                AssetsReference.Instance.DicePool.DecreaseDiceAmount(dicesToDestroy[i], 1, true);
            }
        }
    }
}
