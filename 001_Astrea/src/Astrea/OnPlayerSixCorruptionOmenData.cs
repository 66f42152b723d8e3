/*
 * Adds a callback to MiscOmensHandler's six-corruption list that activates the omen and plays its
 * feedback. On removal, it takes the callback out again after the base clean-up, and it swaps in a
 * fixed localization key for the raw description.
 */
using Astrea;
using System;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnPlayerSixCorruptionOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/OnPlayerSixCorruptionOmenData")]
    public class OnPlayerSixCorruptionOmenData : OmenData
    {
        /// <summary>
        /// Stored so OmenRemoved removes the same delegate instance; NonSerialized keeps it out of
        /// the asset.
        /// </summary>
        [NonSerialized] Action omenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            omenAction = OmenAction(omenInstance);
            ReferenceSingleton<MiscOmensHandler>.Instance.OnPlayerSixCorruptionOmenAction.Add(omenAction);
        }

        private Action OmenAction(OmenInstance omenInstance)
        {
            return delegate
            {
                ActivateOmen();
                omenInstance.ActivateOmenFeedback();
            };
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();
            ReferenceSingleton<MiscOmensHandler>.Instance.OnPlayerSixCorruptionOmenAction.Remove(omenAction);
        }

        protected override string GetOmenRawLocalizedDescription()
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString("DeepnessPresence_DCorruptionMeter");
        }
    }
}
