/*
 * Registers itself on the RunModifiersManager during Initialize, so the configured dice clearing
 * rewards can be read through its getter.
 */
using UnityEngine;

namespace Astrea.RunModifiers
{
	[CreateAssetMenu(fileName = "StellarHeritageRunModifier", menuName = "Data/RunModifiers/StellarHeritageRunModifier", order = 0)]
    public class StellarHeritageRunModifier : RunModifier
    {
        [SerializeField] private DiceClearingReward[] diceClearingRewards;

        #region RunModifier Getters & Setters
        
        public DiceClearingReward[] DiceClearingRewards => diceClearingRewards;
        
        #endregion
        
        #region RunModifier Implementation

        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.StellarHeritageRunModifier = this;
        }
        
        #endregion
    }
}
