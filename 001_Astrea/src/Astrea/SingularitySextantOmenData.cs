/*
 * A one-shot omen. Initialize installs a callback on MiscOmensHandler that plays feedback, marks
 * the omen used and returns true on the first call, then returns false on every later call. The
 * omen instance is also added to the end-battle restart list of
 * StartBattleStartEndTurnOmensHandler, and OmenRemoved undoes both registrations. The description
 * is prefixed with the first-draw-phase text.
 */
using System;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SingularitySextantOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/SingularitySextant Omen Data")]
    public class SingularitySextantOmenData : OmenData
    {
        [NonSerialized]
        private Func<bool> omenAction;
        /// <summary>
        /// Kept so that OmenRemoved can remove the same instance from the restart list.
        /// </summary>
        [NonSerialized]
        private OmenInstance omenInstance;

        public override void Initialize(OmenInstance omenInstance)
        {
            this.omenInstance = omenInstance;

            omenAction = () =>
            {
                // AlreadyUsed is the only gate, so the callback returns true at most once until
                // that flag is cleared.
                if (!AlreadyUsed)
                {
                    omenInstance.ActivateOmenFeedback();
                    ToggleAlreadyUsed(true);

                    return true;
                }

                return false;
            };

            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmens.Add(omenInstance);
            ReferenceSingleton<MiscOmensHandler>.Instance.SingularitySextantAction = omenAction;
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.SingularitySextantAction = null;
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartEndBattleOmens.Remove(omenInstance);
        }

        public override string OmenConvertedDescription()
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedFirstDrawPhaseEachBattle(true) + base.OmenConvertedDescription();
        }
    }
}
