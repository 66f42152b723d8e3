namespace Astrea.BattleActions
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "GoddessVerdictAction", menuName = "Data/Battle/Battle Actions/Orion/GoddessVerdict Action")]
    public class GoddessVerdictAction : PurifyCounterBasedAction
    {
        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return playerRunData.GoddessVerdictAmount;
        }
    }
}
