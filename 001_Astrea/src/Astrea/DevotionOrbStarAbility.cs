/*
 * Runs the Devotion Orb star ability, which casts its battle action and adds to the run's
 * GoddessVerdictAmount. Two stacked effects on the player redirect the cast. Protective Sacrament
 * sends it through the player omen logic, Brightful Decree through the all-enemies omen logic, and
 * both together fire both. Each path adds that effect's stacks to the amount. Vow Reinforcement
 * stacks and a Platinum Star devotion omen raise the base value on every path. The description
 * follows the same branches and shows totals with their parts in parentheses.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DevotionOrbStarAbility", menuName = "Data/Battle/Effects/Orion/DevotionOrb Star Ability")]

    public class DevotionOrbStarAbility : ActivateStarAbility
    {
        [Header("Devotion Orb")]
        [SerializeField] private Effect vowReinforcementEffect = default;
        [SerializeField] private Effect protectiveSacramentEffect = default;
        [SerializeField] private Effect brightfulDecreeEffect = default;
        [SerializeField] private OmenLogic playerOmenLogic;
        [SerializeField] private OmenLogic allEnemiesOmenLogic;

        [Header("Description")]
        [SerializeField] private BattleActions.BattleAction randomTargetLightShieldAction = default;
        [SerializeField] private BattleActions.BattleAction playerSelfLightShieldAction = default;
        [SerializeField] private BattleActions.BattleAction areaEnemyLightShieldAction = default;

        private UnitEffects unitEffects { get => ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>(); }

        public override string GetLocalizedDescription()
        {
            string description = "";

            // Outside battle no amounts are read from the player, so the plain random-target text
            // is used.
            if (GameScenesUtils.IsBattleScene())
            {
                // The description reads these amounts with feedback enabled.
                int orionProtectiveSacramentAmount = unitEffects.IsEffectActiveGetAmount(protectiveSacramentEffect, true);
                int orionBrightfulDecreeAmount = unitEffects.IsEffectActiveGetAmount(brightfulDecreeEffect, true);

                if (orionProtectiveSacramentAmount > 0 && orionBrightfulDecreeAmount > 0)
                {
                    string playerDescription = playerSelfLightShieldAction.GetActionDescription(-3);
                    string enemyDescription = areaEnemyLightShieldAction.GetActionDescription(-3);
                    // With both effects active, the player line and the enemy line are joined by a
                    // newline, each with its own modifier amount.
                    description = Smart.Format(playerDescription, GetDefensiveStarModifierText(orionProtectiveSacramentAmount)) + "\n" + Smart.Format(enemyDescription, GetDefensiveStarModifierText(orionBrightfulDecreeAmount));
                }
                else if (orionProtectiveSacramentAmount > 0)
                {
                    description = Smart.Format(playerSelfLightShieldAction.GetActionDescription(-3), GetDefensiveStarModifierText(orionProtectiveSacramentAmount));
                }
                else if (orionBrightfulDecreeAmount > 0)
                {
                    description = Smart.Format(areaEnemyLightShieldAction.GetActionDescription(-3), GetDefensiveStarModifierText(orionBrightfulDecreeAmount));

                }
                else
                {
                    description = GetDefaultLightShieldFinalDescription();
                }
            }
            else
            {
                description = GetDefaultLightShieldFinalDescription();
            }

            // The chosen light shield text fills the cast-orb template's slot.
            return Smart.Format(GetCastOrbLocalizedDescription(), description);
        }
        private string GetDefaultLightShieldFinalDescription()
        {
            // Passing 0 gives either the Vow Reinforcement breakdown or the plain action value.
            return Smart.Format(randomTargetLightShieldAction.GetActionDescription(-3), GetDefensiveStarModifierText(0));
        }

        /// <summary>
        /// Returns the total followed by its parts. Example: actionValue 4, Vow Reinforcement 2 and
        /// target modifier 3 give "9(4+2+3)". Outside battle, or with no modifiers, it returns
        /// actionValue alone.
        /// </summary>
        private string GetDefensiveStarModifierText(int targetModifierAmount)
        {
            if (GameScenesUtils.IsBattleScene())
            {
                int vowReinforcementAmount = GetVowReinforcementEffectAmount(false);

                if (vowReinforcementAmount > 0 && targetModifierAmount > 0)
                {
                    int lightShieldModifiedAmount = actionValue + vowReinforcementAmount + targetModifierAmount;
                    return lightShieldModifiedAmount.ToString() + string.Format("({0}+{1}+{2})", actionValue, vowReinforcementAmount, targetModifierAmount);

                }
                else if (vowReinforcementAmount > 0)
                {
                    int lightShieldModifiedAmount = actionValue + vowReinforcementAmount;
                    return (lightShieldModifiedAmount).ToString() + string.Format("({0}+{1})", actionValue, vowReinforcementAmount);
                }
                else if (targetModifierAmount > 0)
                {
                    return (actionValue + targetModifierAmount).ToString() + string.Format("({0}+{1})", actionValue, targetModifierAmount);
                }
            }

            return actionValue.ToString();
        }

        public override void OnActivateStarAbility()
        {
            // Both stacked effects are read and cleared before any branch, so this cast uses them
            // up whichever path follows.
            int protectiveSacramentAmount = unitEffects.IsEffectActiveGetAmountAndRemoveEffect(protectiveSacramentEffect, true);
            int brightfulDecreeAmount = unitEffects.IsEffectActiveGetAmountAndRemoveEffect(brightfulDecreeEffect, true);
            // Each value is the base modified value plus that effect's stacks. Example:
            // actionValue 4, Vow Reinforcement 1, no omen and Protective Sacrament 2 give 7.
            int modifiedProtectiveSacramentAmount = GetModifiedActionValue(protectiveSacramentAmount);
            int modifiedBrightfulDecreeAmount = GetModifiedActionValue(brightfulDecreeAmount);

            if (protectiveSacramentAmount > 0 && brightfulDecreeAmount > 0)
            {
                PlaySFX();
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.GoddessVerdictAmount += modifiedProtectiveSacramentAmount;
                // Brightful Decree counts once per active corrupted animal, so a value of 7 with
                // three active animals adds 21 to the verdict.
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.GoddessVerdictAmount += modifiedBrightfulDecreeAmount * currentCorruptedAnimals.activeCorruptedAnimals.Count;
                playerOmenLogic.ActivateOmen(battleAction, modifiedProtectiveSacramentAmount, null, ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject);
                // Both omens cast the same battleAction with the player as source, each with its
                // own amount.
                allEnemiesOmenLogic.ActivateOmen(battleAction, modifiedBrightfulDecreeAmount, null, ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject);
            }
            else if (protectiveSacramentAmount > 0)
            {
                PlaySFX();
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.GoddessVerdictAmount += modifiedProtectiveSacramentAmount;
                playerOmenLogic.ActivateOmen(battleAction, modifiedProtectiveSacramentAmount, null, ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject);
            }
            else if (brightfulDecreeAmount > 0)
            {
                PlaySFX();
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.GoddessVerdictAmount += modifiedBrightfulDecreeAmount * currentCorruptedAnimals.activeCorruptedAnimals.Count;
                allEnemiesOmenLogic.ActivateOmen(battleAction, modifiedBrightfulDecreeAmount, null, ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject);
            }
            else
            {
                // With neither effect, only the base modified value is counted before the normal
                // cast runs.
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.GoddessVerdictAmount += GetModifiedActionValue();
                base.OnActivateStarAbility();
            }
        }

        /// <summary>
        /// Vow Reinforcement is added first and the Platinum Star devotion omen, if set, then
        /// transforms the sum. Example: actionValue 4 plus 1 stack gives 5, which goes to the omen.
        /// </summary>
        protected override int GetModifiedActionValue()
        {
            int modifiedActionValue = actionValue + GetVowReinforcementEffectAmount(false);
            if (ReferenceSingleton<OrionOmensHandler>.Instance.PlatinumStarDevotionOmenAction != null)
            {
                modifiedActionValue = ReferenceSingleton<OrionOmensHandler>.Instance.PlatinumStarDevotionOmenAction(modifiedActionValue);
            }

            return modifiedActionValue;
        }

        private int GetModifiedActionValue(int targetModifierAmount)
        {
            return GetModifiedActionValue() + targetModifierAmount;
        }

        /// <summary>
        /// Reads without feedback; it serves both the cast value and the description breakdown.
        /// </summary>
        private int GetVowReinforcementEffectAmount(bool activateFeedback)
        {
            return unitEffects.IsEffectActiveGetAmount(vowReinforcementEffect, activateFeedback);
        }
    }
}
