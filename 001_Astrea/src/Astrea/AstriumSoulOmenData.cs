/*
 * Reacts to purify that exceeds the limit on the player and sentinels, through the subscription in
 * its base class. Each excess plays the omen feedback and activates the omen logic with the excess
 * divided by purifyDivider, rounded down.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AstriumSoulOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/AstriumSoulOmenData")]
    public class AstriumSoulOmenData : PlayerAndSentinelsExceededPurifyOmenData
    {
        [Header("AstriumSoulOmenData")]
        [SerializeField]
        private int purifyDivider = 2;

        protected override void ExceededPurifyAction(int exceededPurifyAmount, OmenInstance omenInstance)
        {
            omenInstance.EnqueueOmenFeedbackAndPlay();

            // The division is done in float and then floored. An excess of 5 with a divider of 2
            // gives 2.5, which floors to 2. Any excess below the divider gives 0.
            OmenLogic.ActivateOmen(null, Mathf.FloorToInt(exceededPurifyAmount / (float)purifyDivider));
        }

        public override string OmenConvertedDescription()
        {
            return Smart.Format(GetPurifyReceiveThatExceedDescription(), localizationManager.GetLocalizedWhereX(GetOmenConvertedDescriptionBattleAction().RemoveLast(), false, Smart.Format(GetOmenRawLocalizedDescription(), purifyDivider, localizationManager.GetLocalizedRoundedDown())));
        }
    }
}
