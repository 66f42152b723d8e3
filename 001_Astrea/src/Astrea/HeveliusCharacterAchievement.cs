/*
 * Passes each newly acquired companion to the achievement data, which adds it to its
 * collected-companions list; this class overrides no other achievement hook.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HeveliusCharacterAchievement", menuName = "Data/Characters/HeveliusCharacterAchievement")]
    public class HeveliusCharacterAchievement : CharacterAchievement
    {
        [SerializeField] private GottatinkeremallAchievementData gottatinkeremallAchievementData;

        public override void NewCompanionAcquired(CompanionData companionData)
        {
            gottatinkeremallAchievementData.NewCompanionAcquiredAddToGottatinkeremallCompanionsCollectedList(companionData);
        }
    }
}
