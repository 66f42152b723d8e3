/*
 * Achievement that tracks which companions have been collected by asset name, ignoring duplicates.
 * Once the count reaches AchievementVariableAmount, it deletes the saved list string, tries to
 * unlock, and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GottatinkeremallAchievementData", menuName = "Data/Achievements/GottatinkeremallAchievementData")]
    public class GottatinkeremallAchievementData : AchievementData
    {
        public List<string> gottatinkeremallCompanionsCollectedList;

        public void NewCompanionAcquiredAddToGottatinkeremallCompanionsCollectedList(CompanionData companionData)
        {
            gottatinkeremallCompanionsCollectedList.AddIfNotAlreadyOnList(companionData.name);

            // For example, with an amount of 5, the fifth distinct companion triggers the unlock.
            // The list is cleared even if a guard in Unlock blocks it.
            if (gottatinkeremallCompanionsCollectedList.Count >= AchievementVariableAmount)
            {
                saveSystem.DeleteGottatinkeremallCompanionsCollectedListSaveString();

                Unlock();

                gottatinkeremallCompanionsCollectedList.Clear();
            }   
        }
    }
}
