/*
 * Battle action that always fires an omen applying the dust effect, then runs the inherited purify
 * cast only if the player has cast cosmic orbs this run. Casting is allowed only while the shared
 * star ability reference equals starAbilityToUse, and PurifyCounter reports the run's cosmic orb
 * cast count.
 */
using System;
using GalreNia;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "CometConvergenceAction", menuName = "Data/Battle/Battle Actions/Orion/CometConvergence Action")]
    public class CometConvergenceAction : PurifyCounterBasedAction
    {
        [Header("Cosmic Dust Action")]
        [SerializeField] private DefaultEffectAction cosmicDustAction;
        [SerializeField] private int cosmicDustAmount;
        [SerializeField] private OmenLogic omenLogic;
        
        [Header("Star Ability")]
        [SerializeField] protected StarAbilityReference starAbilityReference;
        [SerializeField] protected StarAbility starAbilityToUse;

        public DefaultEffectAction CosmicDustAction => cosmicDustAction;
        public int CosmicDustAmount => cosmicDustAmount;

        public override bool CheckConditionToBeCasted(int actionValue)
        {
            // The actionValue argument is ignored; only the star ability match decides.
            return starAbilityReference.Value == starAbilityToUse;
        }

        public override int PurifyCounter(bool checkConditionToBeCastedOrPreview)
        {
            return playerRunData.CosmicOrbCastedAmount;
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            // The omen fires before the counter check, so the dust is applied even when the base
            // cast is skipped, e.g. with zero orbs cast.
            omenLogic.ActivateOmen(cosmicDustAction, cosmicDustAmount, null, null, CorruptionPurifyModifierEnum.NONE, false);
            if (PurifyCounter(false) > 0)
            {
                base.CastTargetAmount(target, amount, source);
            }
        }
    }
}
