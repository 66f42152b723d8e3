/*
 * Runs the omen's own ActivateOmen on an enemy each time it is overcorrupted, through a delegate
 * added to a list on MiscOmensHandler and removed in OmenRemoved. The description puts the
 * localized overcorrupt chant and a space in front of the base text.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnEnemyOverCorruptedOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/OnEnemyOverCorrupted Omen Data")]
    public class OnEnemyOverCorruptedOmenData : OmenData
    {
        [Header("On Enemy Over Corrupted Omen")]
        protected System.Action<GameObject> omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = (overCorruptedEnemy) =>
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();

                ActivateOmen(overCorruptedEnemy);
            };

            SetMiscOmensHandlerOmenAction();
        }

        /// <summary>
        /// Kept separate so a subclass can build omenAction itself and still register it. Calling
        /// it before omenAction is set would add null to the list.
        /// </summary>
        protected void SetMiscOmensHandlerOmenAction()
        {
            MiscOmensHandler.Instance.OnEnemyOverCorruptedOmenActions.Add(omenAction);
        }

        public override void OmenRemoved()
        {
            MiscOmensHandler.Instance.OnEnemyOverCorruptedOmenActions.Remove(omenAction);
        }

        public override string OmenConvertedDescription() => $"{GetOverCorruptChantDescription()}{base.OmenConvertedDescription()}";

        protected string GetOverCorruptChantDescription() => $"{LocalizationManager.Instance.GetLocalizedOverCorruptChant()}{LocalizationManager.Instance.GetLocalizedSpace()}";
    }
}
