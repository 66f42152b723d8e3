namespace Astrea.BattleActions
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "OwllightChargeAction", menuName = "Data/Battle/Battle Actions/Moonie/OwllightCharge Action")]
    public class OwllightChargeAction : PurifyCounterBasedAction
    {
        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return playerRunData.ConvertedDiceAmount;
        }
    }
}
