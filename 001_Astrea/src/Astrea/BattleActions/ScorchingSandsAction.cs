/*
 * Purify action whose counter is the referenced soul heat counter on its own, unlike
 * FieryProjectionAction, which scales it by an effect count.
 */
namespace Astrea.BattleActions
{
    using UnityEngine;

    [CreateAssetMenu(fileName = "ScorchingSandsAction", menuName = "Data/Battle/Battle Actions/Sothis/ScorchingSandsAction")]
    public class ScorchingSandsAction : PurifyCorruptWithMultiplierActions
    {
        [SerializeField] SoulHeat soulHeat;

        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return soulHeat.SoulHeatCounter;
        }
    }
}
