/*
 * Resolves a confuse as a random roll between purifying and corrupting each target. Every cast
 * runs three steps in order: BeforeDefaultCastGetPurifyChanceAmount computes the chance once,
 * DefaultCast rolls per target, and AfterDefaultCast clears the critical flags. This order matters
 * because the player-only setup raises a confuse critical flag that AfterDefaultCast later checks
 * and removes. Only player-sourced casts get brilliance, effect overrides and the achievement
 * check. The area cast shares one chance across all targets and also resets wicked-card state
 * afterwards.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ConfuseAction", menuName = "Data/Battle/Battle Actions/Purification Actions/Confuse Action")]
    public class ConfuseAction : BattleAction
    {
        #region Variables
        
        [Header("Action Specifics")]
        [SerializeField] private CorruptAction corruptAction;
        [SerializeField] private PurifyAction purifyAction;
        [SerializeField] private AchievementData bettingHighAchievementData;
        [SerializeField] private int startingPurifyChanceAmount = 50;
        
        [SerializeField] private CriticalEffect criticalEffect;

        /// <summary>
        /// Looked up from the battle's player object on every access, never cached.
        /// </summary>
        private PlayerEffects playerEffects
        {
            get
            {
                return ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();
            }
        }
        
        #endregion

        #region BattleActionMethods
        //cast target
        public override void AreaCastTargetAmount(System.Collections.Generic.List<GameObject> target, int amount, GameObject source)
        {
            // The chance is computed once, so player effects and the achievement check fire once
            // per area cast, while each target still gets its own roll.
            int purifyChanceAmount = BeforeDefaultCastGetPurifyChanceAmount(amount, source);

            for (int i = 0; i < target.Count; i++)
            {
                DefaultCast(target[i], amount, source, purifyChanceAmount, true);
            }
            
            //very special cases
            ReferenceSingleton<MiscOmensHandler>.Instance.ResetWickedsCardOmenAction?.Invoke(source);
            // Reset only after all targets are resolved, next to the wicked-card omen reset above.
            purifyAction.ResetIgnoreResetWickedCard();
            corruptAction.ResetIgnoreResetWickedCard();
            
            AfterDefaultCast();
        }

        /// <summary>
        /// Unlocks only when all these hold: the character check passes, the achievement is still
        /// locked, the player is the caster, the final chance equals startingPurifyChanceAmount,
        /// and amount reaches the achievement's variable amount.
        /// </summary>
        private void CheckBettingHighAustraAchievement(int amount, GameObject source, int purifyChanceAmount)
        {
            if (bettingHighAchievementData.CharacterCheck() == true
                && bettingHighAchievementData.IsUnlocked() == false
                && ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source)
                && purifyChanceAmount == startingPurifyChanceAmount
                && amount >= bettingHighAchievementData.AchievementVariableAmount)
            {
                bettingHighAchievementData.Unlock(true);
            }
        }

        public bool IsPlayerConfuse(GameObject source)
        {
            bool playerConfuse = false;

            if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
            {
                playerConfuse = true;
            }

            return playerConfuse;
        }
        
        /// <summary>
        /// Starts from startingPurifyChanceAmount and adds brilliance for player casts outside the
        /// unlockables state, capped at 100. Start 50 with brilliance 30 gives 80; with brilliance
        /// 70 it gives 100. The description flag is passed through to the brilliance lookup.
        /// </summary>
        public int GetPurifyChanceAmount(bool playerConfuse, bool description = false)
        {
            int purifyChanceAmount = startingPurifyChanceAmount;
            if (playerConfuse && !ReferenceSingleton<GameStateManager>.Instance.IsOnPlayerUnlockablesState)
            {
                int brillianceAmount = playerEffects.IsPlayerBrillianceGetAmount(description);
                purifyChanceAmount = Mathf.Min(100, startingPurifyChanceAmount + brillianceAmount);
            }

            return purifyChanceAmount;
        }
        
        /// <summary>
        /// In the unlockables state, or for non-player casts, only the start value is shown. For a
        /// player with brilliance 20 and start 50, it returns "70(50+20)". With zero brilliance it
        /// returns just "50".
        /// </summary>
        public string GetBrillianceModifierText(bool playerConfuse)
        {
            if (ReferenceSingleton<GameStateManager>.Instance != null &&
                ReferenceSingleton<GameStateManager>.Instance.IsOnPlayerUnlockablesState)
            {
                return $"{startingPurifyChanceAmount.ToString()}";
            }
            else
            {
                if (playerConfuse == true)
                {
                    int brillianceAmount = playerEffects.IsPlayerBrillianceGetAmount(false);
                    if (brillianceAmount > 0)
                    {
                        return (startingPurifyChanceAmount + brillianceAmount).ToString() +
                               $"({startingPurifyChanceAmount}+{brillianceAmount})";
                    }
                    else
                    {
                        return startingPurifyChanceAmount.ToString();
                    }
                }
                else
                {
                    return startingPurifyChanceAmount.ToString();
                }
            }
        }

        //cast target
        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            int purifyChanceAmount = BeforeDefaultCastGetPurifyChanceAmount(amount, source);

            DefaultCast(target, amount, source, purifyChanceAmount, false);
            
            AfterDefaultCast();
        }

        /// <summary>
        /// Replaces the chance for player casts. A positive Iridescent Light percentage takes
        /// priority; otherwise an active Doubt Dispeller sets it to 100. A non-player source
        /// returns the input unchanged.
        /// </summary>
        private int CheckConfuseModifyingEffectsAndGetPurifyChanceAmount(int purifyChanceAmount, GameObject source)
        {
            if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
            {
                int iridescentLightEffectActivated = playerEffects.IsPlayerIridescentLightActivateItGetPurifyPercentageAmount();
                if (iridescentLightEffectActivated > 0)
                {
                    purifyChanceAmount = iridescentLightEffectActivated;
                }
                else if(playerEffects.IsPlayerDoubtDispellerDecreaseEffect() == true)
                {
                    purifyChanceAmount = 100;
                }
            }

            return purifyChanceAmount;
        }

        private void DefaultCast(GameObject target, int amount, GameObject source, int purifyChanceAmount, bool areaConfuse)
        {
            // Success purifies and failure corrupts. The areaConfuse flag picks the ForAreaConfuse
            // variant of either sub-action.
            if (RandomUtilities.RandomChance(purifyChanceAmount))
            {
                if(areaConfuse == true)
                {
                    purifyAction.CastTargetAmountForAreaConfuse(target, amount, source);
                }
                else
                {
                    purifyAction.CastTargetAmount(target, amount, source);
                }

            }
            else
            {
                if (areaConfuse == true)
                {
                    corruptAction.CastTargetAmountForAreaConfuse(target, amount, source);
                }
                else
                {
                    corruptAction.CastTargetAmount(target, amount, source);
                }
            }
        }

        private int BeforeDefaultCastGetPurifyChanceAmount(int amount, GameObject source)
        {
            bool playerConfuse = IsPlayerConfuse(source);
            int purifyChanceAmount = GetPurifyChanceAmount(playerConfuse);
            if (playerConfuse)
            {
                purifyChanceAmount = CheckConfuseModifyingEffectsAndGetPurifyChanceAmount(purifyChanceAmount, source);
                CheckBettingHighAustraAchievement(amount, source, purifyChanceAmount);
                // Called after the override above has already read the Iridescent Light percentage
                // for this cast.
                playerEffects.IsPlayerIridescentLightActivateIt();
                // Raised before any roll; AfterDefaultCast later checks the critical and removes
                // the multiplier effect.
                criticalEffect.CriticalMultiplierConfuseAction = true;
            }

            return purifyChanceAmount;
        }

        private void AfterDefaultCast()
        {
            // Runs after every cast, player-sourced or not.
            criticalEffect.CriticalIridescentLight = false;
            criticalEffect.CheckConfuseCriticalAndRemoveCriticalMultiplierConfuseEffect();
        }

        #endregion
    }
}
