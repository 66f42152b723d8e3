/*
 * Applies purification to one or more targets through a shared pipeline. DefaultCast computes one
 * modified amount with GetModifiedPurifyAmount and passes it to a per-variant callback, which
 * applies it to the targets through DefaultCastAction; afterwards it plays SFX, fires the player
 * purify omens and runs the minimize check. The variants differ in what the callback adds:
 * entering the action queue state, the wicked card reset, and the corruption modifier (none,
 * pierce or random). Player-sourced single and standard area casts wrap the pipeline in the safe
 * critical omen.
 */
namespace Astrea.BattleActions
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    [CreateAssetMenu(fileName = "PurifyAction", menuName = "Data/Battle/Battle Actions/Purification Actions/Purify Action")]
    public class PurifyAction : BattleAction
    {
        [Header("Soul Heat")]
        [SerializeField]
        private SoulHeat soulHeat;

        [Header("Random purify")]
        [SerializeField]
        private bool randomPurify;

        /// <summary>
        /// When set, every path uses the raw amount and skips GetModifiedPurifyAmount, so the
        /// player modifiers, the criticals and the soul heat gain of the DefaultCast paths do not
        /// apply.
        /// </summary>
        [Header("Platinum Star")]
        [SerializeField]
        private bool ignoreModifiedPurifyAmount;
        /// <summary>
        /// Not serialized and read only by SingleTargetCast; once CastTargetAmountForAreaConfuse
        /// sets it, it stays true across casts until ResetIgnoreResetWickedCard clears it.
        /// </summary>
        private bool ignoreResetWickedCard;

        private BattleHandler battleHandler => ReferenceSingleton<BattleHandler>.Instance;
        private GameObject playerGameObject => battleHandler.PlayerGameObject;

        public void ResetIgnoreResetWickedCard()
        {
            ignoreResetWickedCard = false;
        }

        /// <summary>
        /// Suppresses the wicked card reset for this and every later single-target cast;
        /// ResetIgnoreResetWickedCard has to be called to restore it.
        /// </summary>
        public void CastTargetAmountForAreaConfuse(GameObject target, int purifyAmount, GameObject source)
        {
            ignoreResetWickedCard = true;

            CastTargetAmount(target, purifyAmount, source);
        }

        /// <summary>
        /// With random purify the first hit carries the random modifier. If the source is the
        /// player and the Apian Lamp omen is active, a second hit of the same amount goes to the
        /// battle handler's second random target. Each hit runs the full pipeline, so modifiers and
        /// soul heat gain apply twice.
        /// </summary>
        public override void CastTargetAmount(GameObject target, int purifyAmount, GameObject source)
        {
            SingleTargetCast(target, purifyAmount, source, randomPurify ? CorruptionPurifyModifierEnum.RANDOMPURIFYRANDOMCONFUSE : CorruptionPurifyModifierEnum.NONE);

            if (battleHandler.IsSourcePlayer(source) && randomPurify && ReferenceSingleton<AustraOmensHandler>.Instance.ApianLampOmenDataActive)
            {
                SingleTargetCast(ReferenceSingleton<BattleHandler>.Instance.RandomPurifySecondTarget, purifyAmount, source, CorruptionPurifyModifierEnum.RANDOMPURIFYRANDOMCONFUSE);
            }

            // Statistics
            if (battleHandler.IsSourcePlayer(source) && randomPurify)
            {
                // Counts up to two per call: one if the main target is the player or a sentinel,
                // and one if the second random target is.
                if (battleHandler.IsTargetPlayer(target) || battleHandler.IsTargetSentinel(target))
                {
                    ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.RandomPurifyAmount += 1;
                }

                if (battleHandler.IsTargetPlayer(ReferenceSingleton<BattleHandler>.Instance.RandomPurifySecondTarget) || battleHandler.IsTargetSentinel(ReferenceSingleton<BattleHandler>.Instance.RandomPurifySecondTarget))
                {
                    ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.RandomPurifyAmount += 1;
                }
            }
        }

        /// <summary>
        /// The safe critical omen stays active only around DefaultCast, so it covers the critical
        /// check inside GetModifiedPurifyAmount.
        /// </summary>
        private void SingleTargetCast(GameObject target, int purifyAmount, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE)
        {
            if (battleHandler.IsSourcePlayer(source))
            {
                // Player turn
                ReferenceSingleton<AustraOmensHandler>.Instance.ActivateSafeCriticalOmen();
            }

            // DefaultCast takes a list because its omen step after the callback iterates the
            // targets.
            List<GameObject> targets = new();
            targets.Add(target);

            DefaultCast(purifyAmount, targets, source, (int modifiedPurifyAmount) =>
            {
                // Runs inside the callback, so the amount is already computed, but it comes before
                // the purify is applied.
                CheckIfSecondActionIsDrawActionIfNotTryTryEnterActionQueueState();

                DefaultCastAction(target, modifiedPurifyAmount, source, corruptionPurifyModifierEnum);

                // Skipped while CastTargetAmountForAreaConfuse has the flag set.
                if (!ignoreResetWickedCard)
                {
                    ReferenceSingleton<MiscOmensHandler>.Instance.ResetWickedsCardOmenAction?.Invoke(source);
                }
            });

            ReferenceSingleton<AustraOmensHandler>.Instance.DeactivateSafeCriticalOmen();
        }

        /// <summary>
        /// Enters the action queue state unless the current action face has an enabled second
        /// action whose asset name is exactly "DrawAction" and whose cast condition passes for the
        /// player. With no current action instance it always enters.
        /// </summary>
        private void CheckIfSecondActionIsDrawActionIfNotTryTryEnterActionQueueState()
        {
            if (battleHandler.CurrentActionInstance != null)
            {
                var actionFace = battleHandler.CurrentActionInstance.ActionFace;

                if (actionFace.EnableSecondAction)
                {
                    // Matched on the asset's name, so a draw asset with another name is handled
                    // like any other second action.
                    if (actionFace.SecondBattleAction.name != "DrawAction")
                    {
                        TryEnterActionQueueState();
                    }
                    else if (!actionFace.SecondBattleAction.CheckConditionToBeCasted(true, DiceOwnerEnum.PLAYER))
                    {
                        TryEnterActionQueueState();
                    }
                }
                else
                {
                    TryEnterActionQueueState();
                }
            }
            else
            {
                TryEnterActionQueueState();
            }
        }

        /// <summary>
        /// Called once per cast even for area casts, because it runs in the callback and not per
        /// target.
        /// </summary>
        private void TryEnterActionQueueState()
        {
            var g = ReferenceSingleton<GameStateManager>.Instance;
            g.ActionsQueueState.EnqueueNormalPurifyCorruptCoroutineAction();
            g.SetState(g.ActionsQueueState);
        }

        /// <summary>
        /// Same as a normal single cast but with the pierce modifier, and without the random purify
        /// second hit or statistics.
        /// </summary>
        public void CastTargetAmountPierce(GameObject target, int purifyAmount, GameObject source)
        {
            SingleTargetCast(target, purifyAmount, source, CorruptionPurifyModifierEnum.PIERCE);
        }

        /// <summary>
        /// A bare variant with no safe critical omen, no queue state entry and no wicked card
        /// reset; only the modified purify, SFX and omens run.
        /// </summary>
        public void CastTargetAmountXTime(GameObject target, int purifyAmount, GameObject source)
        {
            List<GameObject> targets = new();
            targets.Add(target);

            DefaultCast(purifyAmount, targets, source, (int modifiedPurifyAmount) =>
            {
                DefaultCastAction(target, modifiedPurifyAmount, source);
            });
        }

        /// <summary>
        /// Like SingleTargetCast, but passes chanting as true so the player's chanting effect is
        /// not removed, always resets the wicked card, and uses no corruption modifier.
        /// </summary>
        public void CastTargetAmountChanting(GameObject target, int purifyAmount, GameObject source)
        {
            if (battleHandler.IsSourcePlayer(source))
            {
                // Player turn
                ReferenceSingleton<AustraOmensHandler>.Instance.ActivateSafeCriticalOmen();
            }

            List<GameObject> targets = new();
            targets.Add(target);

            DefaultCast(purifyAmount, targets, source, (int modifiedPurifyAmount) =>
            {
                CheckIfSecondActionIsDrawActionIfNotTryTryEnterActionQueueState();

                DefaultCastAction(target, modifiedPurifyAmount, source);
                ReferenceSingleton<MiscOmensHandler>.Instance.ResetWickedsCardOmenAction?.Invoke(source);
            }, true);

            ReferenceSingleton<AustraOmensHandler>.Instance.DeactivateSafeCriticalOmen();
        }

        /// <summary>
        /// Area casts never use randomPurify; every target gets the NONE modifier.
        /// </summary>
        public override void AreaCastTargetAmount(List<GameObject> targets, int purifyAmount, GameObject source)
        {
            AreaTargetCast(targets, purifyAmount, source);
        }

        private void AreaTargetCast(List<GameObject> targets, int purifyAmount, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE)
        {
            if (battleHandler.IsSourcePlayer(source))
            {
                // Player turn
                ReferenceSingleton<AustraOmensHandler>.Instance.ActivateSafeCriticalOmen();
            }

            // One modified amount, computed once, is applied to every target: a modified 6 hits
            // three targets for 6 each, and soul heat rises by 1 for the whole cast.
            DefaultCast(purifyAmount, targets, source, (int modifiedPurifyAmount) =>
            {
                CheckIfSecondActionIsDrawActionIfNotTryTryEnterActionQueueState();

                for (int i = 0; i < targets.Count; i++)
                {
                    DefaultCastAction(targets[i], modifiedPurifyAmount, source, corruptionPurifyModifierEnum);
                }

                ReferenceSingleton<MiscOmensHandler>.Instance.ResetWickedsCardOmenAction?.Invoke(source);
            });

            ReferenceSingleton<AustraOmensHandler>.Instance.DeactivateSafeCriticalOmen();
        }

        public void AreaCastTargetAmountPierce(List<GameObject> targets, int purifyAmount, GameObject source)
        {
            AreaTargetCast(targets, purifyAmount, source, CorruptionPurifyModifierEnum.PIERCE);
        }

        /// <summary>
        /// Area counterpart of CastTargetAmountXTime, with the same omissions.
        /// </summary>
        public void AreaCastTargetAmountXTime(List<GameObject> targets, int purifyAmount, GameObject source)
        {
            DefaultCast(purifyAmount, targets, source, (int modifiedPurifyAmount) =>
            {
                for (int i = 0; i < targets.Count; i++)
                {
                    DefaultCastAction(targets[i], modifiedPurifyAmount, source);
                }
            });
        }

        /// <summary>
        /// Chanting area variant; unlike the single-target one, it does not wrap the cast in the
        /// safe critical omen.
        /// </summary>
        public void AreaCastTargetAmountChanting(List<GameObject> targets, int purifyAmount, GameObject source)
        {
            DefaultCast(purifyAmount, targets, source, (int modifiedPurifyAmount) =>
            {
                CheckIfSecondActionIsDrawActionIfNotTryTryEnterActionQueueState();

                for (int i = 0; i < targets.Count; i++)
                {
                    DefaultCastAction(targets[i], modifiedPurifyAmount, source);
                }

                ReferenceSingleton<MiscOmensHandler>.Instance.ResetWickedsCardOmenAction?.Invoke(source);
            }, true);
        }

        /// <summary>
        /// Each target takes the amount at its own index in purifyAmounts, so purifyAmounts needs
        /// at least as many entries as targets or the second loop throws. Soul heat rises by 1 per
        /// call here, because GetModifiedPurifyAmount skips that step on this path.
        /// </summary>
        public void AreaTargetCastEffectBasedAreaPurify(List<GameObject> targets, List<int> purifyAmounts, GameObject source)
        {
            // The queue state entry runs first on this path, before any amount is computed.
            CheckIfSecondActionIsDrawActionIfNotTryTryEnterActionQueueState();

            if (battleHandler.IsSourcePlayer(source))
            {
                // Player turn
                soulHeat.ModifySoulHeat(1);
            }

            int minimizeAmount = 0;

            if (!ignoreModifiedPurifyAmount)
            {
                // The Blazar disk modifier is applied once to 1 and then used as a factor on every
                // amount: a result of 2 turns a modified 3 into 6, and 0 makes every amount 0.
                minimizeAmount = ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyBlazarDiskModifier(1);
            }

            List<int> modifiedPurifyAmounts = new();

            for (int i = 0; i < purifyAmounts.Count; i++)
            {
                if (!ignoreModifiedPurifyAmount)
                {
                    modifiedPurifyAmounts.Add(GetModifiedPurifyAmount(purifyAmounts[i], chanting: false, effectBasedAreaPurify: true, source: source) * minimizeAmount);
                }
                else
                {
                    modifiedPurifyAmounts.Add(purifyAmounts[i]);
                }
            }

            for (int i = 0; i < targets.Count; i++)
            {
                DefaultCastAction(targets[i], modifiedPurifyAmounts[i], source);
            }

            ReferenceSingleton<MiscOmensHandler>.Instance.ResetWickedsCardOmenAction?.Invoke(source);
            PlaySFXPlayerDealPurifyOmensAnMinimize(targets, source);
        }

        /// <summary>
        /// Modifiers run once per cast before the callback. The SFX, omen and minimize step runs
        /// once after it, whatever the number of targets.
        /// </summary>
        private void DefaultCast(int purifyAmount, List<GameObject> targets, GameObject source, Action<int> defaultCastAction, bool chanting = false)
        {
            int modifiedPurifyAmount = purifyAmount;

            if (!ignoreModifiedPurifyAmount)
            {
                modifiedPurifyAmount = GetModifiedPurifyAmount(purifyAmount, chanting: chanting, effectBasedAreaPurify: false, source: source);
            }

            defaultCastAction(modifiedPurifyAmount);
            PlaySFXPlayerDealPurifyOmensAnMinimize(targets: targets, source: source);
        }

        /// <summary>
        /// Player sources go through, in order: start modifiers, frenzy times 2, fire breath plus
        /// its amount, bloody solstice times 2, soul heat +1, chanting removal, the Blazar disk
        /// modifier, then critical. For example, 3 with frenzy, fire breath 2 and bloody solstice
        /// gives 6, then 8, then 16 before disk and critical; fire breath added before the second
        /// doubling is doubled too.
        /// </summary>
        public int GetModifiedPurifyAmount(int purifyAmount, bool chanting, bool effectBasedAreaPurify, GameObject source)
        {
            int modifiedPurifyAmount = purifyAmount;

            if (battleHandler.IsSourcePlayer(source))
            {
                modifiedPurifyAmount = ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyStartModifiers(modifiedPurifyAmount);
                modifiedPurifyAmount = CheckFrenzy(modifiedPurifyAmount);
                modifiedPurifyAmount = CheckFireBreath(modifiedPurifyAmount);
                modifiedPurifyAmount = CheckBloodySolstice(modifiedPurifyAmount);

                if (!effectBasedAreaPurify)
                {
                    // Player turn
                    soulHeat.ModifySoulHeat(1);
                }

                IsPlayerChantingCheckIfRemove(chanting);

                // The effect-based area path applies the disk modifier itself as a factor, so it
                // is skipped here.
                if (!effectBasedAreaPurify)
                {
                    modifiedPurifyAmount = ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyBlazarDiskModifier(modifiedPurifyAmount);
                }

                modifiedPurifyAmount = CheckCritical(modifiedPurifyAmount);
            }

            // Companion sources can also crit while the Hive Module omen is active, and the
            // companion is passed as source; the player path passes null.
            if (battleHandler.IsSourceCompanions(source) && ReferenceSingleton<AustraOmensHandler>.Instance.HiveModuleOmenActive)
            {
                modifiedPurifyAmount = CheckCritical(modifiedPurifyAmount, source);
            }

            return modifiedPurifyAmount;
        }
        private void PlaySFXPlayerDealPurifyOmensAnMinimize(List<GameObject> targets, GameObject source)
        {
            PlaySFX();
            ActivateOnPlayerDealPurifyOmens(source, targets);
            CheckMinimizeOnPlayer(source);
        }

        /// <summary>
        /// Runs once per cast, not per target, so a multi-target cast calls the player's minimize
        /// check only once.
        /// </summary>
        private void CheckMinimizeOnPlayer(GameObject source)
        {
            if (battleHandler.IsSourcePlayer(source))
            {
                // Player turn
                playerGameObject.GetComponent<PlayerEffects>().IsMinimizeEffectActiveAndDecreaseEffect();
            }
        }

        private int CheckCritical(int purifyAmount, GameObject source = null)
        {
            return playerGameObject.GetComponent<PlayerEffects>().IsPlayerCriticalCheckCritical(purifyAmount, false, false, source);
        }

        private int CheckFrenzy(int purifyAmount)
        {
            if (playerGameObject.GetComponent<PlayerEffects>().IsPlayerFrenzy())
            {
                return purifyAmount * 2;
            }
            else
            {
                return purifyAmount;
            }
        }

        private int CheckFireBreath(int purifyAmount)
        {
            return purifyAmount + playerGameObject.GetComponent<PlayerEffects>().IsPlayerFireBreathGetAmount();
        }

        private int CheckBloodySolstice(int purifyAmount)
        {
            if (playerGameObject.GetComponent<PlayerEffects>().IsPlayerBloodySolstice())
            {
                return purifyAmount * 2;
            }
            else
            {
                return purifyAmount;
            }
        }

        /// <summary>
        /// With chanting false, removes the player's chanting effect unless the latest action is a
        /// die of the starter tier or a rune; chanting casts always keep it.
        /// </summary>
        public void IsPlayerChantingCheckIfRemove(bool chanting)
        {
            if (!chanting)
            {
                if (ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance != null)
                {
                    if (ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance is DiceInstance)
                    {
                        if ((ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance as DiceInstance).Dice.DiceTier == ReferenceSingleton<AssetsReference>.Instance.StarterDieTier)
                        {
                            return;
                        }
                    }
                    else if (ReferenceSingleton<BattleHandler>.Instance.LateCurrentActionInstance is RuneInstance)
                    {
                        return;
                    }
                }

                playerGameObject.GetComponent<PlayerEffects>().IsPlayerChantingActiveRemove();
            }
        }
        /// <summary>
        /// Fires the general player purify omen once, the per-target omen for every target, then
        /// the enemy omen at most once.
        /// </summary>
        private void ActivateOnPlayerDealPurifyOmens(GameObject source, List<GameObject> targets)
        {
            if (battleHandler.IsSourcePlayer(source))
            {
                // Player turn
                ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurify();
                // Set by any enemy target; every target gets the per-target omen call.
                bool OnPlayerDealPurifyOnEnemiesEnabled = false;

                for (int i = 0; i < targets.Count; i++)
                {
                    ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealOnPlayerDealPurifyWithTarget(targets[i]);

                    if (battleHandler.IsTargetEnemy(targets[i]))
                    {
                        OnPlayerDealPurifyOnEnemiesEnabled = true;
                    }
                }

                if (OnPlayerDealPurifyOnEnemiesEnabled)
                {
                    ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyOnEnemies();
                }
            }
        }

        /// <summary>
        /// Per target, in order: the chakram and Fire Ice Cream effects, VFX, the sentinel omen,
        /// the actual Purify on the target's CorruptionStats, then the wicked card omen for that
        /// target. The target needs a CorruptionStats component.
        /// </summary>
        private void DefaultCastAction(GameObject target, int modifiedPurifyAmount, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE)
        {
            CheckFlammableChakramAndInflammableChakram(target, source);

            SpawnVFX(GetVFXOwnerPosition(target));

            ActivateOnPlayerDealPurifyOmensMultipleActivationAtOnce(target, source);

            target.GetComponent<CorruptionStats>().Purify(modifiedPurifyAmount, source, corruptionPurifyModifierEnum: corruptionPurifyModifierEnum);

            ReferenceSingleton<MiscOmensHandler>.Instance.WickedsCardOmenAction?.Invoke(source, target);
        }

        private void CheckFlammableChakramAndInflammableChakram(GameObject target, GameObject source)
        {
            if (battleHandler.IsSourcePlayer(source))
            {
                // Player turn
                playerGameObject.GetComponent<PlayerEffects>().IsFlammableChakramActiveApplyRelief(target);
                ReferenceSingleton<SothisOmensHandler>.Instance.FireIceCreamOmenAction?.Invoke(target);
            }
        }

        /// <summary>
        /// Called per target, so an area cast hitting two sentinels fires the sentinel omen twice.
        /// </summary>
        private void ActivateOnPlayerDealPurifyOmensMultipleActivationAtOnce(GameObject target, GameObject source)
        {
            if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source) && ReferenceSingleton<BattleHandler>.Instance.IsTargetSentinel(target))
            {
                // Player turn
                ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyOnSentinels();
            }
        }
    }
}
