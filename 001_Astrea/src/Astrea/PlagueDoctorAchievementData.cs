/*
 * Achievement that only counts as unlocked when the total of plague dice across all listed dice
 * inventories is at least AchievementVariableAmount. The dice are counted by plagueDice's name.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PlagueDoctorAchievementData", menuName = "Data/Achievements/PlagueDoctorAchievementData")]
    public class PlagueDoctorAchievementData : AchievementData
    {
        [SerializeField] private PlayerDiceInventoryData[] playerDiceInventoryData;
        [SerializeField] private Dice plagueDice;

        protected override bool UnlockCustomRequirementCheck()
        {
            int plagueDiceAmount = 0;

            for (int i = 0; i < playerDiceInventoryData.Length; i++)
                plagueDiceAmount += playerDiceInventoryData[i].GetSpecificDiceAmount(plagueDice.DiceName);

            return plagueDiceAmount >= AchievementVariableAmount;
        }
    }
}
