/*
 * Sets the player's maximum hearts to heartsAmount while this omen is held and, on removal, to the
 * current character's starting hearts, both through the same IntEvent. The base start-of-turn
 * behaviour runs first in each case.
 */
using GalreNia.Events;
using UnityEngine;
using Astrea;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AeonTentacleOmenData", menuName = "Data/Battle/Omens System/Omen Data/Orion/AeonTentacle Omen Data")]
    public class AeonTentacleOmenData : OnStartOfTurnOmenData
    {
        [Header("Uncanny Candle")]
        [SerializeField] IntEvent OnModifyMaxHearts;
        [SerializeField] int heartsAmount;

        [SerializeField] ModifyHeartWithEffectOmenData modifyHeartWithEffectOmenData;

        public override void Initialize(OmenInstance omenInstance)
        {
            base.Initialize(omenInstance);

            OnModifyMaxHearts.Raise(heartsAmount);
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();

            // Raises the character's starting hearts rather than subtracting heartsAmount, so
            // removal resets the maximum to that base figure.
            OnModifyMaxHearts.Raise(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.StartingHearts);
        }

        public override string OmenConvertedDescription()
        {
            return base.OmenConvertedDescription() + "\n" + GetOmenRawLocalizedDescription() + "\n" + modifyHeartWithEffectOmenData.GetModifyHeartsChantLocalizedDescription();
        }
    }
}
