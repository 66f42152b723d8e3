/*
 * After the inherited new-rune setup, fills CellariusOmensHandler's single RunicOar slot with a
 * function that returns a flat extra purification. The slot is cleared after the inherited
 * removal, and the same value formats the raw description.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RunicOarOmenData", menuName = "Data/Battle/Omens System/Omen Data/Cellarius/RunicOarOmenData")]
    public class RunicOarOmenData : OnNewRuneOmenData
    {
        [Header("Runic Oar")]
        [SerializeField]
        private int additionalPurification;

        public override void Initialize(OmenInstance omenInstance)
        {
            base.Initialize(omenInstance);

            CellariusOmensHandler.Instance.RunicOarOmenAction = (feedback) =>
            {
                // The caller decides whether feedback shows, and the bonus is returned either way.
                // This path calls ActivateOmenFeedback directly rather than the queued variant.
                if (feedback)
                {
                    omenInstance.ActivateOmenFeedback();
                }

                return additionalPurification;
            };
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();

            CellariusOmensHandler.Instance.RunicOarOmenAction = null;
        }

        public override string OmenConvertedDescription()
           => $"{base.OmenConvertedDescription()}" +
              $"\n" +
              $"{Smart.Format(GetOmenRawLocalizedDescription(), additionalPurification)}";
    }
}
