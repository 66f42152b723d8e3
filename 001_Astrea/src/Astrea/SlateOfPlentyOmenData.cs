/*
 * Turns excess purification into the omen's configured action: the handler passes the amount that
 * exceeded, and the action runs with that amount times ActionValue.
 */
using UnityEngine;
using GalreNia;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SlateOfPlentyOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/SlateOfPlentyOmenData")]
    public class SlateOfPlentyOmenData : OmenData
    {
        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<SothisOmensHandler>.Instance.SlateOfPlentyOmenAction =
                (exceedPurifyAmount) =>
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    // With an excess of 4 and an ActionValue of 2, the action runs with 8, and a
                    // null target is passed.
                    OmenLogic.ActivateOmen(null, exceedPurifyAmount * ActionValue);
                };
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<SothisOmensHandler>.Instance.SlateOfPlentyOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            return Smart.Format(GetOmenRawLocalizedDescription(),
                GetOmenConvertedDescriptionBattleAction().RemoveLastIfNotJapaneseNorKoreanNorTraditionalChinese());
        }
    }
}
