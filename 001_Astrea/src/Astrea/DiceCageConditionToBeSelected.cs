/*
 * The event can only be selected while the dice pool's check that all starter dice are forged on
 * every face returns false.
 */
namespace Astrea
{
    using UnityEngine;

    /// <summary>
    /// Event condition to be selected.
    /// </summary>
    [CreateAssetMenu(fileName = "DiceCageConditionToBeSelected", menuName = "Data/BattleSceneSetups/Events/DiceCageConditionToBeSelected", order = 0)]
    public class DiceCageConditionToBeSelected : CustomEventSetupConditionToBeSelected
    {
        public override bool CheckConditionToBeSelected()
        {
            // When that check fails, the base selection condition decides; otherwise the event is
            // never selectable.
            if (ReferenceSingleton<AssetsReference>.Instance.DicePool.IsAllStarterDieForgedAllDieFaces() == false)
            {
                return base.CheckConditionToBeSelected();
            }

            return false;
        }
    }
}
