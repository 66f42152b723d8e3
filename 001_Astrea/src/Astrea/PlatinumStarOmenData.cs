/*
 * Registers two value hooks on OrionOmensHandler: one ignores its input and yields
 * lightShieldAmount, the other raises a devotion-orb value by a fixed increase. Both play feedback
 * through ActivateOmenFeedback rather than the queued variant, and both are cleared on removal.
 */
using UnityEngine;
using GalreNia;
using UnityEngine.Localization.SmartFormat;
using Astrea.BattleActions;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PlatinumStarOmenData", menuName = "Data/Battle/Omens System/Omen Data/Orion/PlatinumStar Omen Data")]
    public class PlatinumStarOmenData : OmenData
    {
        [SerializeField] private int lightShieldAmount = 1;

        [Header("Debt Enhancer Omen")]
        [SerializeField] private PurifyEffectBasedAction orionPlatinumStarAction;
        [SerializeField] private AreaPurifyEffectBasedAction orionAreaPlatinumStarAction;
        [SerializeField] private int increaseDevotionOrbAmount;
        [SerializeField] private Effect vowReinforcementEffect;

        /// <summary>
        /// Exposes the configured single-target and area actions to other code; this class does not
        /// use them itself.
        /// </summary>
        public PurifyEffectBasedAction OrionPlatinumStarAction => orionPlatinumStarAction;
        public AreaPurifyEffectBasedAction OrionAreaPlatinumStarAction => orionAreaPlatinumStarAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            ReferenceSingleton<OrionOmensHandler>.Instance.PlatinumStarOmenAction = (value) => 
            {
                omenInstance.ActivateOmenFeedback();
                return lightShieldAmount;
            };

            ReferenceSingleton<OrionOmensHandler>.Instance.PlatinumStarDevotionOmenAction = (value) => 
            {
                omenInstance.ActivateOmenFeedback();
                // Adds to the incoming value: 2 orbs with an increase of 1 return 3.
                return value + increaseDevotionOrbAmount;
            };
        }

        public override void OmenRemoved()
        {
            ReferenceSingleton<OrionOmensHandler>.Instance.PlatinumStarOmenAction = null;
            ReferenceSingleton<OrionOmensHandler>.Instance.PlatinumStarDevotionOmenAction = null;
        }

        /// <summary>
        /// Placeholder 0 gets the vow reinforcement text filled with the orb increase, and
        /// placeholder 1 gets the light shield amount.
        /// </summary>
        public override string OmenConvertedDescription()
            => Smart.Format(base.OmenConvertedDescription(),
                Smart.Format(vowReinforcementEffect.GetLocalizedDescriptionExternal(), increaseDevotionOrbAmount),
                lightShieldAmount);
    }
}
