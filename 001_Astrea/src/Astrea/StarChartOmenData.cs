/*
 * Uses the same one-shot pattern as SingularitySextantOmenData, but assigns StarChartAction and
 * joins the start-turn restart list. The first call plays feedback, marks the omen used and
 * returns true, and later calls return false. Removal undoes both registrations.
 */
using System;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "StarChartOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/StarChart Omen Data")]
    public class StarChartOmenData : OmenData
    {
        [NonSerialized]
        private Func<bool> omenAction;
        /// <summary>
        /// Stored so that removal takes the same instance out of the start-turn restart list.
        /// </summary>
        [NonSerialized]
        private OmenInstance omenInstance;

        public override void Initialize(OmenInstance omenInstance)
        {
            this.omenInstance = omenInstance;

            omenAction = () =>
            {
                if (!AlreadyUsed)
                {
                    omenInstance.ActivateOmenFeedback();
                    ToggleAlreadyUsed(true);

                    return true;
                }

                return false;
            };

            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartStartTurnOmens.Add(omenInstance);
            ReferenceSingleton<MiscOmensHandler>.Instance.StarChartAction = omenAction;
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.StarChartAction = null;
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.RestartStartTurnOmens.Remove(omenInstance);
        }
    }
}
