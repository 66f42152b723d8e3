/*
 * Purify action whose counter sums each runtime companion's level plus one; for example companions
 * at levels 0 and 2 give 1 + 3 = 4, and no companions give 0.
 */
namespace Astrea.BattleActions
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "EngineAssaultAction", menuName = "Data/Battle/Battle Actions/Hevelius/EngineAssault Action")]
    public class EngineAssaultAction : PurifyCounterBasedAction
    {
        [Header("Engine Assault")]
        [SerializeField] CurrentCompanions currentCompanions;

        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            int counter = 0;

            for (int i = 0; i < currentCompanions.RuntimeCompanions.Count; i++)
                counter += (currentCompanions.RuntimeCompanions[i].CompanionLevel + 1);

            return counter;
        }
    }
}
