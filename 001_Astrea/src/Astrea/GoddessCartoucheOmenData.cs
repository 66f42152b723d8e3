/*
 * On the handler's trigger, applies a relief action of reliefAmount through the area-enemy logic
 * and then plays feedback. The description appends the relief text to the raw localized line.
 */
using Astrea.BattleActions;
using GalreNia;
using UnityEngine.Localization.SmartFormat;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GoddessCartoucheOmenData", menuName = "Data/Battle/Omens System/Omen Data/Sothis/GoddessCartoucheOmenData")]
    public class GoddessCartoucheOmenData : OmenData
    {
        [Header("Goddess Cartouche Omen")]
        [SerializeField] private ReliefDefaultEffectAction reliefDefaultEffectAction;
        [SerializeField] private BattleActionAreaEnemyOmenLogic battleActionAreaEnemyOmenLogic;
        [SerializeField] private int reliefAmount;

        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<SothisOmensHandler>.Instance.GoddessCartoucheOmenAction = () =>
            {
                battleActionAreaEnemyOmenLogic.ActivateOmen(reliefDefaultEffectAction, reliefAmount);
                omenInstance.EnqueueOmenFeedbackAndPlay();
            };
        }

        public override void OmenRemoved()
        {
            // Clearing the handler slot stops the relief from firing after removal.
            ReferenceSingleton<SothisOmensHandler>.Instance.GoddessCartoucheOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            string rawTextDescription = GetOmenRawLocalizedDescription();
            // Lowercased because it continues the raw sentence after a localized space rather than
            // starting a new one.
            string reliefActionDescription = reliefDefaultEffectAction.GetActionDescription(reliefAmount).LowercaseFirst();
            return rawTextDescription + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSpace() + reliefActionDescription;
        }
    }
}
