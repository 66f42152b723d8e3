/*
 * Ties this omen to the chosen star ability through two OrionOmensHandler callbacks. With the
 * devotion orb selected, the moving callback strips the hypersensitive aura from the player and
 * the start-of-battle callback does nothing. With any other ability, both activate the omen, the
 * moving one only when the aura is not already active. Removal clears both slots.
 */
using GalreNia;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "HeartFragmentOmenData", menuName = "Data/Battle/Omens System/Omen Data/Orion/HeartFragment Omen Data")]
    public class HeartFragmentOmenData : OmenData
    {
        [Header("Freeze Debt Omen")]
        [SerializeField] StarAbilityReference starAbilityReference;
        [SerializeField] DevotionOrbStarAbility devotionOrbStarAbility;
        [SerializeField] Effect hypersensitiveAuraEffect;

        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<OrionOmensHandler>.Instance.HeartFragmentMovingAction = () =>
            {
                // The UnitEffects component is looked up on every call, so it follows whichever
                // object BattleHandler holds as the player at that time.
                UnitEffects playerUnitEffects = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>();

                if (starAbilityReference.Value == devotionOrbStarAbility)
                {
                    playerUnitEffects.RemoveEffect(hypersensitiveAuraEffect, true);
                }
                else
                {
                    if(!playerUnitEffects.IsEffectActive(hypersensitiveAuraEffect, false, true))
                    {
                        ActivateOmen();
                    }
                }
            };

            ReferenceSingleton<OrionOmensHandler>.Instance.HeartFragmentStartOfBattleAction = () =>
            {
                if (starAbilityReference.Value != devotionOrbStarAbility)
                {
                    omenInstance.ActivateOmenFeedback();
                    // Feedback plays at once, and the activation follows after a 0.6 delay through
                    // CoroutineHandler.
                    ReferenceSingleton<CoroutineHandler>.Instance.Invoke(0.6f, delegate { ActivateOmen(); });
                }
            };
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<OrionOmensHandler>.Instance.HeartFragmentMovingAction = null;
            ReferenceSingleton<OrionOmensHandler>.Instance.HeartFragmentStartOfBattleAction = null;
        }
    }
}
