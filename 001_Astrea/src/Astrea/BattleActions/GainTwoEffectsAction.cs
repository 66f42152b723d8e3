/*
 * Casts two configured actions on one target in order, first then second, each with either its own
 * fixed amount or the amount passed in. Castability depends only on the optional star requirement.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "GainTwoEffectsAction", menuName = "Data/Battle/Battle Actions/Any/GainTwoEffects Action")]
    public class GainTwoEffectsAction : BattleAction
    {
        [Header("Gain Two Effects Action")]
        [SerializeField] private BattleAction firstEffectAction;
        public BattleAction FirstEffectAction { get { return firstEffectAction; } }

        /// <summary>
        /// Example: with amount 4 and only this override set to 2, the first action gets 2 and the
        /// second gets 4.
        /// </summary>
        [SerializeField] private bool overrideFirstEffectAmount;
        public bool OverrideFirstEffectAmount { get { return overrideFirstEffectAmount; } }

        [SerializeField, ShowIf(nameof(overrideFirstEffectAmount))] private int firstEffectAmountToOverride;
        public int FirstEffectAmountToOverride { get { return firstEffectAmountToOverride; } }

        [SerializeField] private BattleAction secondEffectAction;
        public BattleAction SecondEffectAction { get { return secondEffectAction; } }
        [SerializeField] private bool overrideSecondEffectAmount;
        public bool OverrideSecondEffectAmount { get { return overrideSecondEffectAmount; } }

        [SerializeField, ShowIf(nameof(overrideSecondEffectAmount))] private int secondEffectAmountToOverride;
        public int SecondEffectAmountToOverride { get { return secondEffectAmountToOverride; } }

        [SerializeField] private bool useEffectDescription;
        public bool UseEffectDescription { get { return useEffectDescription; } }

        [SerializeField] private bool putFirstAndSecondDescriptionInTheSameLine;
        public bool PutFirstAndSecondDescriptionInTheSameLine { get { return putFirstAndSecondDescriptionInTheSameLine; } }

        [Header("Orion")]
        [SerializeField] private bool enableStarRequirement;
        public bool EnableStarRequirement { get { return enableStarRequirement; } }
        [SerializeField, ShowIf(nameof(enableStarRequirement))] private StarRequirementAction starRequirementAction;
        public StarRequirementAction StarRequirementAction { get { return starRequirementAction; } }

        public override bool CheckConditionToBeCasted(int actionValue)
        {
            bool requirementMet = true;

            if (enableStarRequirement)
            {
                requirementMet = starRequirementAction.CheckConditionToBeCasted(actionValue);
            }

            return requirementMet;
        }

        /// <summary>
        /// The two casts run back to back with no wait between them, so any queuing or delay comes
        /// from the delegated actions; subclasses such as VolatileReactionAction call this first
        /// and then add their own casts.
        /// </summary>
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            if (overrideFirstEffectAmount)
            {
                firstEffectAction.CastTargetAmount(target, firstEffectAmountToOverride, source);
            }
            else
            {
                firstEffectAction.CastTargetAmount(target, amount, source);
            }

            if (overrideSecondEffectAmount)
            {
                secondEffectAction.CastTargetAmount(target, secondEffectAmountToOverride, source);
            }
            else
            {
                secondEffectAction.CastTargetAmount(target, amount, source);
            }
        }
    }
}
