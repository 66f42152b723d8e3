/*
 * Installs a per-die value function on MoonieOmensHandler. Dice whose tier equals hexDiceTier get
 * ActionValue and all other dice get 1. Removal clears the slot.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "LunarSingularityOmenData", menuName = "Data/Battle/Omens System/Omen Data/Moonie/LunarSingularityOmenData")]
    public class LunarSingularityOmenData : OmenData
    {
        [Header("Lunar Singularity")]
        [SerializeField]
        private DiceTier hexDiceTier;

        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<MoonieOmensHandler>.Instance.LunarSingularityOmenAction = (DiceInstance diceInstance) =>
            {
                return diceInstance.Dice.DiceTier == hexDiceTier ? ActionValue : 1;
            };
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<MoonieOmensHandler>.Instance.LunarSingularityOmenAction = null;
        }
    }
}
