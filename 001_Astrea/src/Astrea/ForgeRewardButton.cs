/*
 * A reward button for a forge dice face whose confirm handler has an empty body, so confirming
 * does nothing here.
 */
using UnityEngine;

namespace Astrea {
    public class ForgeRewardButton : RewardButton {
#region Dice Reward

        [Header("Dice Reward")]
        [SerializeField] private DiceFaceInstance2DForgeShop diceFaceInstance2DForgeShop;

#endregion
#region Public

        public override void OnConfirmRewardButtonPressed() {
        }

#endregion
    }
}
