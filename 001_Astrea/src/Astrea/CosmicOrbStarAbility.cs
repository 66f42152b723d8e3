/*
 * Drives the Cosmic Orb star ability: its purify value, its description and what a cast does. The
 * purify amount adds the player's Cosmic Dust stacks to the base value before the purify action
 * modifies it. If Cosmic Expansion is active on the player, a cast uses one stack and purifies
 * through the all-targets omen logic. Otherwise the base cast runs, with a Platinum Star omen
 * swapping the action and a Shooting Star omen swapping the targeting. In battle scenes the
 * description follows the same choices.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CosmicOrbStarAbility", menuName = "Data/Battle/Effects/Orion/CosmicOrb Star Ability")]

    public class CosmicOrbStarAbility : ActivateStarAbility
    {
        private const string CosmicOrbAllTargetsDescriptionID = "CosmicOrbAllTargetsDescription";

        [Header("Shooting Star Modifier Effects")]
        [SerializeField] private Effect cosmicDustEffect = default;
        [SerializeField] private Effect cosmicExpansionEffect = default;

        [SerializeField] private OmenLogic allTargetsOmenLogic;

        [Header("Omens")]
        [SerializeField] private PlatinumStarOmenData platinumStarOmenData = default;
        [SerializeField] private ShootingStarOmenData shootingStarOmenData = default;

        [Header("Description")]
        [SerializeField] private BattleActions.BattleAction randomEnemyPurifyAction = default;
        [SerializeField] private BattleActions.BattleAction areaPurifyAction = default;
        [SerializeField] private BattleActions.BattleAction randomPurifyAction = default;

        /// <summary>
        /// Fetched again on each access from the battle's player object, so it needs a
        /// BattleHandler with a player present.
        /// </summary>
        private UnitEffects unitEffects => ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>();

        protected override int GetModifiedActionValue()
        {
            // Example: actionValue 5 with 2 Cosmic Dust stacks hands 7 to the purify action's
            // modifier. Dust is read without feedback here.
            return (battleAction as BattleActions.PurifyAction).GetModifiedPurifyAmount(actionValue + GetCosmicDustEffectAmount(false), false, false, GetCastOrbSource());
        }

        public override string GetLocalizedDescription()
        {
            return GetLocalizedDescriptionWithCastOrb(GetLocalizedDescriptionWithModifications());
        }

        private string GetLocalizedDescriptionWithModifications()
        {
            // Outside battle the random-enemy purify text is always shown. In battle, Cosmic
            // Expansion takes precedence over the Shooting Star omen.
            BattleActions.BattleAction currentBattleAction = randomEnemyPurifyAction;

            if (GameScenesUtils.IsBattleScene())
            {
                if (unitEffects.IsEffectActive(cosmicExpansionEffect))
                {
                    currentBattleAction = areaPurifyAction;
                }
                else if (ReferenceSingleton<OrionOmensHandler>.Instance.IsShootingStarOmenActive(true))
                {
                    currentBattleAction = randomPurifyAction;
                }
                // Unlike GetModifiedActionValue, this read requests feedback, and the dust amount
                // goes to the action description as a separate value.
                int cosmicDustEffectAmount = GetCosmicDustEffectAmount(true);
                return currentBattleAction.GetActionDescription(actionValue, cosmicDustEffectAmount);
            }

            return currentBattleAction.GetActionDescription(actionValue);
        }

        public override void OnActivateStarAbility()
        {
            // The omen hook and the cast counter run on every cast, before the branch chooses a
            // path.
            ReferenceSingleton<OrionOmensHandler>.Instance.ConstellationBeadsOmenAction?.Invoke();

            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CosmicOrbCastedAmount++;

            // Checks Cosmic Expansion and lowers it by one; when it was active, the all-targets
            // omen replaces the base cast entirely.
            if (unitEffects.IsEffectActiveAndDecreaseEffect(cosmicExpansionEffect, 1))
            {
                PlaySFX();
                CheckDisableEnqueueNormalPurifyCorruptCoroutineAction();
                // A Platinum Star omen swaps in its area variant here, while GetBattleAction
                // supplies the single-target variant for the base path.
                BattleActions.BattleAction modifiedBattleAction = ReferenceSingleton<OrionOmensHandler>.Instance.PlatinumStarOmenAction != null ? platinumStarOmenData.OrionAreaPlatinumStarAction : battleAction;
                allTargetsOmenLogic.ActivateOmen(modifiedBattleAction, GetModifiedActionValue(), source: GetCastOrbSource());
            }
            else
            {
                base.OnActivateStarAbility();
            }
        }

        protected override BattleActions.BattleAction GetBattleAction()
        {
            if (ReferenceSingleton<OrionOmensHandler>.Instance.PlatinumStarOmenAction != null)
            {
                return platinumStarOmenData.OrionPlatinumStarAction;
            }

            return battleAction;
        }

        protected override OmenLogic GetOmenLogic()
        {
            // This check takes no argument, whereas the description's check passes true.
            if (ReferenceSingleton<OrionOmensHandler>.Instance.IsShootingStarOmenActive())
            {
                return shootingStarOmenData.RandomTargetOmenLogic;
            }

            return omenLogic;
        }

        private int GetCosmicDustEffectAmount(bool activateFeedback)
        {
            return unitEffects.IsEffectActiveGetAmount(cosmicDustEffect, activateFeedback);
        }
    }
}
