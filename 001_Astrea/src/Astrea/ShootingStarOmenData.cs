/*
 * Hands OrionOmensHandler two separate callbacks: one activates the cosmic orb star ability and
 * the other plays this instance's feedback, so the handler decides when each runs. Both are
 * cleared on removal.
 */
using UnityEngine;
using GalreNia;
using UnityEngine.Localization.SmartFormat;
using DG.Tweening;

namespace Astrea
{
    [CreateAssetMenu(fileName = "ShootingStarOmenData", menuName = "Data/Battle/Omens System/Omen Data/Orion/ShootingStar Omen Data")]
    public class ShootingStarOmenData : OmenData
    {
        [Header("Moving Star Omen")]
        [SerializeField] private CosmicOrbStarAbility cosmicOrbStarAbility;
        [SerializeField] private OmenLogic randomTargetOmenLogic;

        /// <summary>
        /// Exposes the random-target logic; this class does not call it.
        /// </summary>
        public OmenLogic RandomTargetOmenLogic => randomTargetOmenLogic;

        public override void Initialize(OmenInstance omenInstance)
        {          
            // Activation carries no feedback of its own; feedback comes only through the second
            // callback.
            ReferenceSingleton<OrionOmensHandler>.Instance.ShootingStarOmenAction = () =>  
            { 
                cosmicOrbStarAbility.OnActivateStarAbility(); 
            };

            ReferenceSingleton<OrionOmensHandler>.Instance.ShootingStarOmenFeedbackAction = () =>
            {
                omenInstance.EnqueueOmenFeedbackAndPlay();
            };
        }

        //Called when Omen is destroyed
        public override void OmenRemoved()
        {
            ReferenceSingleton<OrionOmensHandler>.Instance.ShootingStarOmenAction = null;
            ReferenceSingleton<OrionOmensHandler>.Instance.ShootingStarOmenFeedbackAction = null;
        }

        //Called when the Omen needs to have the actions description converted
        public override string OmenConvertedDescription()
        {
            // The cast-orb text takes the orb's name without modifiers, then fills placeholder 0
            // of the base description.
            string converdActionDescription = Smart.Format(localizationManager.GetLocalizedCastOrbActionBase(), cosmicOrbStarAbility.GetLocalizedNameWithoutModifiers());

            return Smart.Format(base.OmenConvertedDescription(), converdActionDescription);
        }
    }
}
