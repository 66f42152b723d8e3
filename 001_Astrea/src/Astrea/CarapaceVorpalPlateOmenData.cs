/*
 * A start-of-battle omen that fires only when the player has exactly one heart. Initialize
 * replaces the base action with this check, stores it on the Hevelius handler, and adds it to the
 * start-of-battle list. OmenRemoved removes it from that list and clears the handler field.
 */
using UnityEngine;
using UnityEngine.Events;
using GalreNia.Utils;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CarapaceVorpalPlateOmenData", menuName = "Data/Battle/Omens System/Omen Data/Hevelius/CarapaceVorpalPlate Omen Data")]
    public class CarapaceVorpalPlateOmenData : OnStartOfBattleOmenData
    {
        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = () =>
            {
                // The test is exact equality, so the omen does nothing at two or more hearts. When
                // it passes, feedback is queued before the effect activates.
                if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerHearts == 1)
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    ActivateOmen();
                }
            };
            
            ReferenceSingleton<HeveliusOmensHandler>.Instance.CarapaceVorpalPlateAction = omenAction;
            AddToStartOfBattleOmenActions();
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();
            ReferenceSingleton<HeveliusOmensHandler>.Instance.CarapaceVorpalPlateAction = null;
        }

        public override string OmenConvertedDescription()
        {
            // This returns only the base omen text, without the start-of-battle prefix.
            return GetOmenConvertedDescriptionWithoutStartOfBattleDescription();
        }
    }
}
