/*
 * Combines a nested start-of-turn omen with the gain-with-drawback behaviour of the base class.
 * Both parts are initialized and removed together, the nested one first. The description stacks
 * the nested text above the base text.
 */
using UnityEngine;
using NaughtyAttributes;
using UnityEngine.Localization;
using GalreNia.Events;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CondemnationTearOmenData", menuName = "Data/Battle/Omens System/Omen Data/Orion/CondemnationTearOmenData")]
    public class CondemnationTearOmenData : GainSomethingWithDrawBackOmenData
    {
        [Header("CondemnationTear")]
        [SerializeField] private OnStartOfTurnOmenData onStartOfTurnOmenData = default;

        public override void Initialize(OmenInstance omenInstance)
        {
            // The nested asset gets this same omen instance, so both parts drive one displayed
            // omen.
            onStartOfTurnOmenData.Initialize(omenInstance);
            base.Initialize(omenInstance);
        }

        public override void OmenRemoved()
        {
            onStartOfTurnOmenData.OmenRemoved();
            base.OmenRemoved();
        }

        public override string OmenConvertedDescription()
        {
            return onStartOfTurnOmenData.OmenConvertedDescription() + "\n" + base.OmenConvertedDescription();
        }
    }
}
