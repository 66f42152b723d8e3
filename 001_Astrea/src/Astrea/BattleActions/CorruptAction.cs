/*
 * Applies corruption from a source to one or many targets and runs the omen, critical and effect
 * hooks around each application. Every public entry point runs a shared pre-cast sequence
 * (single-time omens, the skyfall counter, the critical check, the corrupted-enhance substitution,
 * sound) and then calls DefaultCast for each target. DefaultCast applies frenzy doubling, visuals,
 * the Corrupt call and the per-target omens. The plain and pierce variants also enqueue a
 * purify/corrupt coroutine action, switch the game into the actions-queue state and then fire the
 * wicked-card reset. The XTime variants skip both steps, so a caller already running inside the
 * queue can invoke them once per hit, and ignoreResetWickedCard is state on the asset that
 * suppresses the single-target reset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(
        fileName = "CorruptAction",
        menuName = "Data/Battle/Battle Actions/Purification Actions/Corrupt Action")]
    public class CorruptAction : BattleAction
    {
        [Header("Player Effects List")]
        [SerializeField] private PlayerEffectsList playerEffectsList;
        /// <summary>
        /// Set by CastTargetAmountForAreaConfuse and cleared only by ResetIgnoreResetWickedCard.
        /// While it is true, single-target casts skip the wicked-card reset; area casts ignore it.
        /// </summary>
        private bool ignoreResetWickedCard;

        public void ResetIgnoreResetWickedCard()
        {
            ignoreResetWickedCard = false;
        }

        /// <summary>
        /// Raises the flag before casting, so this cast and every later single-target cast leave
        /// the wicked-card omen unreset until ResetIgnoreResetWickedCard runs.
        /// </summary>
        public void CastTargetAmountForAreaConfuse(GameObject target, int corruptAmount, GameObject source)
        {
            ignoreResetWickedCard = true;
            CastTargetAmount(target, corruptAmount, source);

        }

        public override void CastTargetAmount(GameObject target, int corruptAmount, GameObject source)
        {
            SingleTargetCast(target, corruptAmount, source);
        }

        /// <summary>
        /// Order matters: the single-time omens see the amount before the critical and enhance
        /// adjustments, while DefaultCast receives the adjusted amount. For a player source with
        /// corruptAmount 1 and corrupted enhance active, the omens get 1 and the target gets
        /// NewCorruptionValue, which frenzy can still double unless the modifier forbids it.
        /// </summary>
        private void SingleTargetCast(GameObject target, int corruptAmount, GameObject source,
            CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE)
        {
            ActivateOnCorruptAfflictionSingleTimeOmens(corruptAmount, source);
            IncreaseApianSkyfallAmount(source);
            corruptAmount = CheckCorruptCritical(corruptAmount, source);
            corruptAmount = CheckCorruptedEnhanceOnPlayer(corruptAmount, source);

            PlaySFX();
            EnterActionQueueState();
            DefaultCast(target, corruptAmount, source, corruptionPurifyModifierEnum);
            // Skipped while ignoreResetWickedCard is set. The null-conditional means nothing
            // happens when no reset handler is subscribed.
            if (!ignoreResetWickedCard)
            {
                ReferenceSingleton<MiscOmensHandler>.Instance.ResetWickedsCardOmenAction?.Invoke(source);
            }
        }
        /// <summary>
        /// Queues the normal purify/corrupt coroutine action first and then switches to the queue
        /// state, so the queued work runs under that state.
        /// </summary>
        private void EnterActionQueueState()
        {
            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            gameStateManager.ActionsQueueState.EnqueueNormalPurifyCorruptCoroutineAction();
            gameStateManager.SetState(gameStateManager.ActionsQueueState);
        }

        public void CastTargetAmountPierce(GameObject target, int corruptAmount, GameObject source)
        {
            SingleTargetCast(target, corruptAmount, source, CorruptionPurifyModifierEnum.PIERCE);
        }

        /// <summary>
        /// Same pre-cast steps as SingleTargetCast, but it neither enters the queue state nor
        /// resets the wicked-card omen. This lets a running coroutine call it once per hit.
        /// </summary>
        public void CastTargetAmountXTime(GameObject target, int corruptAmount, GameObject source,
            CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE)
        {
            ActivateOnCorruptAfflictionSingleTimeOmens(corruptAmount, source);
            IncreaseApianSkyfallAmount(source);
            corruptAmount = CheckCorruptCritical(corruptAmount, source);
            corruptAmount = CheckCorruptedEnhanceOnPlayer(corruptAmount, source);

            PlaySFX();
            DefaultCast(target, corruptAmount, source, corruptionPurifyModifierEnum);
        }
        public override void AreaCastTargetAmount(List<GameObject> targets, int corruptAmount, GameObject source)
        {
            AreaTargetCast(targets, corruptAmount, source);
        }

        /// <summary>
        /// Critical and enhance are resolved once before the loop, so every target gets the same
        /// adjusted amount, and the skyfall counter rises by one per cast, not per target. An empty
        /// list still runs the pre-cast steps, enqueues the queue action and fires the reset.
        /// </summary>
        private void AreaTargetCast(List<GameObject> targets, int corruptAmount, GameObject source,
            CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE)
        {
            ActivateOnCorruptAfflictionSingleTimeOmens(corruptAmount, source);
            IncreaseApianSkyfallAmount(source);
            corruptAmount = CheckCorruptCritical(corruptAmount, source);
            corruptAmount = CheckCorruptedEnhanceOnPlayer(corruptAmount, source);

            PlaySFX();
            EnterActionQueueState();
            for (int i = 0; i < targets.Count; i++)
            {
                DefaultCast(targets[i], corruptAmount, source, corruptionPurifyModifierEnum);
            }
            ReferenceSingleton<MiscOmensHandler>.Instance.ResetWickedsCardOmenAction?.Invoke(source);
        }

        public void AreaCastTargetAmountPierce(List<GameObject> targets, int corruptAmount, GameObject source)
        {
            AreaTargetCast(targets, corruptAmount, source, CorruptionPurifyModifierEnum.PIERCE);
        }

        /// <summary>
        /// Unlike AreaTargetCast, this passes no modifier, so each target uses NONE and can be
        /// frenzy-doubled.
        /// </summary>
        public void AreaCastTargetAmountXTime(List<GameObject> targets, int corruptAmount, GameObject source)
        {
            ActivateOnCorruptAfflictionSingleTimeOmens(corruptAmount, source);
            IncreaseApianSkyfallAmount(source);
            corruptAmount = CheckCorruptCritical(corruptAmount, source);
            corruptAmount = CheckCorruptedEnhanceOnPlayer(corruptAmount, source);

            PlaySFX();
            for (int i = 0; i < targets.Count; i++)
            {
                DefaultCast(targets[i], corruptAmount, source);
            }
        }

        /// <summary>
        /// For player sources, critical is checked only when the iridescent-light-from-confuse
        /// check passes or, failing that, when fierce squall is active; that second branch passes
        /// true as the extra flag. Enemy sources use the enemy critical check. Any other source,
        /// companions included, gets the amount back unchanged.
        /// </summary>
        private int CheckCorruptCritical(int corruptAmount, GameObject source)
        {
            if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
            {
                PlayerEffects playerEffects = source.GetComponent<PlayerEffects>();
                if (playerEffects.IsPlayerCriticalIridescentLightAndCorruptComesFromConfuse())
                {
                    return playerEffects.IsPlayerCriticalCheckCritical(corruptAmount);

                }
                else if (playerEffects.IsPlayerFierceSquall(false))
                {
                    return playerEffects.IsPlayerCriticalCheckCritical(corruptAmount, true);
                }
            }
            else if (ReferenceSingleton<BattleHandler>.Instance.IsSourceEnemy(source))
            {
                return source.GetComponent<CorruptedAnimalEffects>().IsEnemyCriticalCorruptionCheckCritical(
                    corruptAmount);
            }
            return corruptAmount;
        }

        /// <summary>
        /// Only an amount of exactly 1 from the player is replaced, and the effect is read from the
        /// battle's player object rather than from source. An amount of 2 after a critical is left
        /// as it is.
        /// </summary>
        private int CheckCorruptedEnhanceOnPlayer(int corruptAmount, GameObject source)
        {
            if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source) && corruptAmount == 1)
            {
                PlayerEffects playerEffects = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();
                if (playerEffects.IsCorruptedEnhanceActiveAndDecreaseEffect())
                {
                    corruptAmount = playerEffects.GetCorruptedEnhanceEffect().NewCorruptionValue;
                }
            }
            return corruptAmount;
        }

        /// <summary>
        /// Counts once per cast for any non-null source that is not an enemy, so companion casts
        /// also increase it.
        /// </summary>
        private void IncreaseApianSkyfallAmount(GameObject source)
        {
            if (!ReferenceSingleton<BattleHandler>.Instance.IsSourceEnemy(source) && source != null)
            {
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.ApianSkyFallAmount++;
            }
        }

        /// <summary>
        /// Player and companion sources only, and it receives the amount before the critical and
        /// enhance adjustments.
        /// </summary>
        private void ActivateOnCorruptAfflictionSingleTimeOmens(int corruptAmount, GameObject source)
        {
            if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source) ||
                ReferenceSingleton<BattleHandler>.Instance.IsSourceCompanions(source))
            {
                ReferenceSingleton<SothisOmensHandler>.Instance.ActivateOnCorruptAfflictionSingleTimeOmens(corruptAmount);
            }
        }

        /// <summary>
        /// Per-target application. The corruption that is applied and reported to the omens
        /// includes the frenzy doubling.
        /// </summary>
        private void DefaultCast(GameObject target, int corruptAmount, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE)
        {
            // Only CANTBEINCREASEDCORRUPTION blocks doubling. NONE and PIERCE are doubled when the
            // player has frenzy active, so 3 becomes 6.
            if (corruptionPurifyModifierEnum != CorruptionPurifyModifierEnum.CANTBEINCREASEDCORRUPTION)
            {
                if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source) && ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>().IsEffectActive(playerEffectsList.FrenzyActiveEffect, false, true))
                {
                    corruptAmount *= 2;
                }
            }
            SpawnVFX(GetVFXOwnerPosition(target), 3f);
            target.GetComponent<CorruptionStats>().Corrupt(corruptAmount, source, corruptionPurifyModifierEnum);
            // Fires for every target and every source type, enemies included, before the
            // source-filtered omens below.
            ReferenceSingleton<MiscOmensHandler>.Instance.WickedsCardOmenAction?.Invoke(source, target);
            // Non-enemy, non-null sources trigger the enemy-target omens only when the target is
            // an enemy, and the general on-corrupt omens for any target.
            if (!ReferenceSingleton<BattleHandler>.Instance.IsSourceEnemy(source) && source != null)
            {
                if (ReferenceSingleton<BattleHandler>.Instance.IsTargetEnemy(target))
                {
                    ReferenceSingleton<MiscOmensHandler>.Instance.ActivateOnCorruptEnemyOmens(target, corruptAmount);
                    ReferenceSingleton<SothisOmensHandler>.Instance.ActivateOnCorruptAfflictionEnemyMultipleTimesOmens(corruptAmount);
                }
                ReferenceSingleton<MiscOmensHandler>.Instance.ActivateOnCorruptOmens(target, source, corruptAmount);
            }
            // For player or companion sources, the multiple-times affliction omens run once per
            // target, unlike the single-time omens fired before the cast.
            if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source) ||
                ReferenceSingleton<BattleHandler>.Instance.IsSourceCompanions(source))
            {
                ReferenceSingleton<SothisOmensHandler>.Instance.ActivateOnCorruptAfflictionMultipleTimesOmens(target, corruptAmount);
            }
        }
    }
}
