/*
 * Hooks two OrionOmensHandler callbacks. One activates the omen only while the selected star
 * ability is the karmic orb; the other, the karmic orb deactivation callback, strips the penitence
 * burst effect from the player. Removal clears both.
 */
using UnityEngine;
using GalreNia;

namespace Astrea
{
    [CreateAssetMenu(fileName = "MirrorOfThoughtOmenData", menuName = "Data/Battle/Omens System/Omen Data/Orion/MirrorOfThought Omen Data")]
    public class MirrorOfThoughtOmenData : OmenData
    {
        [Header("Freeze Debt Omen")]
        [SerializeField] StarAbilityReference starAbilityReference;
        [SerializeField] KarmicOrbStarAbility KarmicOrbStarAbility;
        [SerializeField] PenitenceBurstEffect penitenceBurstEffect;

        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<OrionOmensHandler>.Instance.MirrorOfThoughtOmenAction = () =>
            {
                // With any other star ability selected, this callback does nothing at all.
                if (starAbilityReference.Value == KarmicOrbStarAbility)
                {
                    ActivateOmen();
                }
            };

            ReferenceSingleton<OrionOmensHandler>.Instance.OnDeactivatingKarmicOrbMirrorOfThoughtOmenAction = () =>
            {
                ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>().RemoveEffect(penitenceBurstEffect, true);
            };
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<OrionOmensHandler>.Instance.MirrorOfThoughtOmenAction = null;
            ReferenceSingleton<OrionOmensHandler>.Instance.OnDeactivatingKarmicOrbMirrorOfThoughtOmenAction = null;
        }

        public override string OmenConvertedDescription()
        {
            string omenDescription = base.OmenConvertedDescription();
            // The raw localized text is the template: the base description fills {0}, and the
            // lose-all penitence burst text, first letter lowercased, fills {1}.
            return UnityEngine.Localization.SmartFormat.Smart.Format(GetOmenRawLocalizedDescription(), omenDescription, localizationManager.GetLocalizedLoseAllEffect(penitenceBurstEffect).LowercaseFirst());
        }
    }
}
