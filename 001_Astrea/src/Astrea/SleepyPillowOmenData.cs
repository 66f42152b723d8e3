/*
 * Installs a function in the misc omen handler that plays feedback and adds ActionValue to an
 * effect amount, for example 3 with ActionValue 2 gives 5; OmenRemoved clears it.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SleepyPillowOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/SleepyPillow Omen Data")]
    public class SleepyPillowOmenData : OmenData
    {
        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.SleepyPillowOmenAction = new System.Func<int, int>((int effectAmount) =>
            {
                omenInstance.ActivateOmenFeedback();
                return effectAmount + this.ActionValue;
            });
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.SleepyPillowOmenAction = null;
        }
    }
}
