/*
 * Installs a one-shot check on MiscOmensHandler. It returns true, plays feedback, disables the
 * omen and marks it used only when the omen is unused and the player has exactly one heart. Every
 * other call returns false, and removal clears the slot.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GlassHeartOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/GlassHeartOmenData")]
    public class GlassHeartOmenData : OmenData
    {
        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.GlassHeartOmenAction = () =>
            {
                if (AlreadyUsed)
                {
                    return false;
                }

                // Exactly one heart is required, so a count of zero or two does not trigger the
                // check.
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerHearts == 1)
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();

                    omenInstance.DisableOmen();
                    ToggleAlreadyUsed(true);

                    return true;
                }

                return false;
            };
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<MiscOmensHandler>.Instance.GlassHeartOmenAction = null;
        }
    }
}
