/*
 * The end-of-turn per-die omen variant whose effect the base class routes into the
 * PerpetualClockReceiveCorruptionOmenAction slot, with corruption increases blocked. Initialize
 * runs the base setup and then puts an empty delegate in the PerpetualClockOmenAction slot, so
 * that slot is non-null while the omen is held. OmenRemoved clears that slot. The description
 * stacks four localized lines.
 */
using System;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    [CreateAssetMenuAttribute(menuName = "Data/Battle/Omens System/Omen Data/Any/PerpetualClockOmenData", fileName = "PerpetualClockOmenData")]
    public class PerpetualClockOmenData : EndOfTurnGainSomethingPerDiceOmen
    {
        private Action perpetualClockOmenAction;
        
        public override void Initialize(OmenInstance omenInstance)
        {
            base.Initialize(omenInstance);
            // The delegate does nothing itself; only its presence in the slot is used.
            perpetualClockOmenAction = () => {};
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.PerpetualClockOmenAction = perpetualClockOmenAction;
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.PerpetualClockOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            // The first line is looked up by key directly, not through a dedicated helper.
            return localizationManager.GetLocalizedString("GoddessTrickery_D") + "\n"
                + GetOmenRawLocalizedDescription() + "\n"
                + base.OmenConvertedDescription() + "\n"
                + localizationManager.GetLocalizedCorruptionNotIncreasedByCorruptionModifier();
        }
    }
    
}
