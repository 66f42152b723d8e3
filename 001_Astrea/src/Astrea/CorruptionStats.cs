/*
 * Keeps a unit's corruption value and runs each incoming purify (decrease) or corrupt (increase)
 * through a chain of omen, effect and defensive modifiers before applying it. Purify and Corrupt
 * change currentCorruption at once, record the value from before the first change of a batch,
 * queue on-screen number callbacks, and start two shared coroutines if they are not already
 * running. After a frame delay, UpdateCorruptionDelay runs UpdateCorruption, which clamps the
 * value in the base version, compares it with the recorded value to call one net-direction hook,
 * and resets the batch state. SpawnPurifyCorruptFeedbacks plays the queued callbacks, alternating
 * left and right, then clears the queue. Derived classes change behaviour through the virtual
 * modifier and hook methods.
 */
using System.Collections;
using System.Collections.Generic;
using Astrea.BattleActions;
using GalreNia;
using NaughtyAttributes;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Astrea
{
    /// <summary>
    /// maxCorruption is never written in this class, and it is protected, so only a derived class
    /// can give the clamp in UpdateCorruption and GetCorruptionPercentage a real upper bound.
    /// </summary>
    public class CorruptionStats : MonoBehaviour
    {
        [Header("Effects"), SerializeField]
        protected EffectsList effectsList;
        
        [Header("Components"), SerializeField]
        protected SpriteControl spriteControl;

        [SerializeField]
        protected UnitEffects unitEffects;
        
        [Header("VFX"), SerializeField]
        private GameObject purifyCorruptFeedbackPrefab;
        
        [SerializeField]
        private GameObject blockedFeedbackPrefab;
        
        [Header("SFX"), SerializeField]
        private PurifyAction purifyAction;

        [SerializeField]
        private CorruptAction corruptAction;
        
        /// <summary>
        /// With companionReward ticked, NaughtyAttributes hides this field in the inspector. Purify
        /// still reads it whenever a positive or infinite purify lands.
        /// </summary>
        [Header("Achievement"), SerializeField, HideIf(nameof(companionReward))]
        private AchievementData heavyPurgerAchievementData;

        [Header("Hypersensitive Aura"), SerializeField]
        private CurrentActiveUnits currentActiveUnits;
        
        [Header("Debug"), SerializeField]
        protected bool verbose;

        [Header("Companion Reward"), SerializeField]
        private bool companionReward;
        
        /// <summary>
        /// Shown read-only in the inspector at runtime through NaughtyAttributes, though it is not
        /// serialized.
        /// </summary>
        [ShowNonSerializedField]
        protected float currentCorruption;
        public float CurrentCorruption => currentCorruption;
        
        protected float maxCorruption;
        public float MaxCorruption => maxCorruption;
        
        /// <summary>
        /// Pair that forms the batch snapshot. RegisterOldCorruption sets them on the first applied
        /// change, and UpdateCorruptionDelay clears the flag, so several hits inside one delay
        /// window are all compared against the value from before the first hit.
        /// </summary>
        private bool oldCorruptionRegistered;
        protected float oldCorruption;
        
        // Feedbacks Coroutine
        protected Coroutine spawnFeedbackCoroutine;
        /// <summary>
        /// Pending feedback spawns. Each entry captures its own amount and is later called with a
        /// direction by SpawnPurifyCorruptFeedbacks, which empties the list when it finishes.
        /// </summary>
        private readonly List<System.Action<FeedbackDirectionEnum>> feedbacksActionList = new List<System.Action<FeedbackDirectionEnum>>();
        
        // Updating Corruption Coroutine
        private Coroutine updateCorruptionDelayCoroutine;
        /// <summary>
        /// Set when a positive corrupt or purify lands in the current batch. UpdateCorruptionDelay
        /// uses them only when the net value did not change.
        /// </summary>
        private bool corrupted;
        private bool purified;

        /// <summary>
        /// Returns the final amount applied. An input of -1 skips the whole modifier chain and
        /// leaves corruption unchanged, while OnPurifyEffects still receives it. With
        /// ELDRITCHCONNECTIONINFINITY the returned value is EffectsValues.INFINITY_PURIFY.
        /// </summary>
        public virtual int Purify(int amount, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            if (amount != -1)
            {
                amount = CheckMinimize(amount, source);
                // CheckMinimize leaves amount either at 1 or as given, so only inputs below -1
                // skip this branch, unless ELDRITCHCONNECTIONINFINITY forces it in.
                if (amount > -1 || corruptionPurifyModifierEnum == CorruptionPurifyModifierEnum.ELDRITCHCONNECTIONINFINITY)
                {
                    if (corruptionPurifyModifierEnum == CorruptionPurifyModifierEnum.ELDRITCHCONNECTIONINFINITY)
                    {
                        amount = 9999;
                    }
                    
                    // The order of steps matters. Flat bonuses (hornet dust, serenity) are added
                    // before CheckHypersensitiveAuraEffect, so they are doubled too, and the
                    // player's final modifier and then the defences act on the doubled value.
                    // Example: base 3 plus serenity 2 with two auras gives (3+2)*4 = 20 before the
                    // final modifier.
                    amount = ReferenceSingleton<PurifyOmensHandler>.Instance.OnAnyTargetReceivePurifyModifiers(amount);
                    
                    amount = GetAfterMinimizePurifyModifier(amount, source);

                    if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
                    {
                        if (!unitEffects.IsHornetDust())
                        {
                            effectsList.HornetDustEffect.CheckIfAnotherEnemyIsHornetDustAndRemoveIt(gameObject);
                        }

                        // The hornet dust bonus is added before the player's per-target omen
                        // modifier, so that modifier sees it.
                        int hornetDustGetAmount = unitEffects.IsHornetDustGetAmount();
                        
                        amount += hornetDustGetAmount;
                    }

                    if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
                    {
                        amount = ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyOnTargetModifier(amount, gameObject);
                    }
                    
                    int serenityEffectAmount = unitEffects.IsEffectActiveGetAmount(effectsList.SerenityEffect);

                    amount += serenityEffectAmount;
                    
                    // Soma a quantidade de Hypersensitive Aura sendo usadas e faz a multiplicação
                    amount = CheckHypersensitiveAuraEffect(amount);

                    // Add any  pre feedback End modifier (damage Ancient Scimitar + ...)
                    if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
                    {
                        amount = ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerDealPurifyFinalModifier(amount);
                    }
                    
                    // Aplica modificadores defensivos
                    if (corruptionPurifyModifierEnum != CorruptionPurifyModifierEnum.PIERCE)
                    {
                        int startingAmount = amount;
                        amount = GetPurifyAmountWithDefensiveModifiers(amount);
                        
                        CheckPurifyBlockFeedback(amount, startingAmount);
                    }

                    // Must run before ChangeCurrentCorruption so the snapshot holds the value from
                    // before this change.
                    RegisterOldCorruption();

                    // Negated so that purifying lowers corruption. No clamp happens here, so the
                    // value may drop below 0 until UpdateCorruption runs after the delay.
                    ChangeCurrentCorruption(-amount, corruptionPurifyModifierEnum);
                }
                
                if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source))
                {
                    // The helm omen receives 999 in place of the INFINITY_PURIFY sentinel, so it
                    // always gets a plain count.
                    ReferenceSingleton<CellariusOmensHandler>.Instance.ActivateAncientHelmOmen(amount == EffectsValues.INFINITY_PURIFY ? 999 : amount);
                }
            }
            
            // Runs on every call, including skipped ones (amount -1), with the unclamped
            // corruption value.
            unitEffects.OnPurifyEffects(currentCorruption, source, amount);

            // The 9999 that was applied is replaced by the sentinel here, so the checks below and
            // the caller see an infinite purify.
            if (corruptionPurifyModifierEnum == CorruptionPurifyModifierEnum.ELDRITCHCONNECTIONINFINITY)
            {
                amount = EffectsValues.INFINITY_PURIFY;
            }
            
            if (amount > 0 || amount == EffectsValues.INFINITY_PURIFY)
            {

                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterAchievement
                    .OnUnitPurified(amount, source);
                
                // Unlocks the heavy purger achievement once a single purify reaches its threshold,
                // or for any infinite purify.
                if (amount >= heavyPurgerAchievementData.AchievementVariableAmount || amount == EffectsValues.INFINITY_PURIFY)
                {
                    heavyPurgerAchievementData.Unlock(true);
                }
                
                // Only a positive amount is offered as the run's highest purification, which keeps
                // the sentinel out of it.
                if (amount > 0)
                {
                    ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.SetHighestPurification(amount);
                }
                
                if (playSFX)
                {
                    purifyAction.PlaySFX();
                }

                purified = true;

                // Copied into a local so the closure keeps the value as it was when queued.
                int feedbackAmount = amount;
                feedbacksActionList.Add(delegate(FeedbackDirectionEnum feedbackDirectionEnum)
                {
                    SpawnPurifyCorruptFeedback(true, feedbackAmount, feedbackDirectionEnum);
                });

                // Only one feedback coroutine runs at a time. Calls made while it is waiting just
                // add to feedbacksActionList. It is started on the CoroutineHandler singleton
                // rather than on this component.
                if (spawnFeedbackCoroutine == null)
                {
                    spawnFeedbackCoroutine = ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(SpawnPurifyCorruptFeedbacks());
                }

                // Likewise, one delayed update covers every purify and corrupt that lands before
                // it fires. The modifier passed in is the one from the call that started it.
                if (updateCorruptionDelayCoroutine == null)
                {
                    updateCorruptionDelayCoroutine = ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(UpdateCorruptionDelay(corruptionPurifyModifierEnum));
                }
            }

            DebugExtensions.DebugLogIfVerbose($"{name}: purified by {amount}", verbose);
            
            return amount;
        }

        /// <summary>
        /// When the player's source has minimize active, the purify becomes exactly 1 whatever was
        /// requested.
        /// </summary>
        private int CheckMinimize(int amount, GameObject source)
        {
            return ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source) && source.GetComponent<UnitEffects>().IsMinimizeActive()
                ? 1
                : amount;
        }
        
        /// <summary>
        /// Doubles the amount once for each active aura. Example: 5 with two auras gives 5 * 2^2 =
        /// 20. With zero or fewer auras the amount comes back unchanged.
        /// </summary>
        public int CheckHypersensitiveAuraEffect(int amount)
        {
            int hypersensitiveAuraActiveAmount = currentActiveUnits.IsHypersensitiveAuraEffectActiveGetAmount();
            
            if (hypersensitiveAuraActiveAmount <= 0) return amount;
            
            return amount * (int)Mathf.Pow(2, hypersensitiveAuraActiveAmount);
        }
        
        /// <summary>
        /// Thick skin is subtracted first and the result floored at 0. Any reinforced stacks then
        /// block all that remains: if the stacks do not exceed the amount, the effect is spent
        /// through the activation call, otherwise it loses one stack. Example: reinforced 3 against
        /// 5 spends it; reinforced 6 against 5 leaves 5 stacks. Both give 0. Shadow mantle applies
        /// only when there is no reinforced stack.
        /// </summary>
        protected virtual int GetPurifyAmountWithDefensiveModifiers(int amount)
        {
            int thickSkinEffectAmount = unitEffects.IsEffectActiveGetAmount(effectsList.ThickSkinEffect, true);
            amount -= thickSkinEffectAmount;
            
            amount = Mathf.Max(amount, 0);

            if (amount > 0)
            {
                int reinforcedEffectAmount = unitEffects.IsEffectActiveGetAmount(effectsList.ReinforcedEffect);
                if (reinforcedEffectAmount > 0)
                {
                    if (reinforcedEffectAmount - amount <= 0)
                    {
                        unitEffects.IsEffectActiveWithActivation(effectsList.ReinforcedEffect, false, true);
                    }
                    else
                    {
                        unitEffects.DecreaseEffect(effectsList.ReinforcedEffect, 1, true);
                    }

                    amount = 0;
                }
                else
                {
                    int shadowMantleEffectAmount = unitEffects.IsEffectActiveGetAmountAndDecreaseEffect(effectsList.ShadowMantleEffect, amount);
                    if (shadowMantleEffectAmount > 0)
                    {
                        amount -= shadowMantleEffectAmount;
                        amount = Mathf.Max(amount, 0);
                    }
                }
            }
            
            return amount;
        }

        /// <summary>
        /// startingAmount is the value from before the defensive modifiers, so the difference is
        /// exactly what the defences absorbed. No feedback is queued if nothing was absorbed.
        /// </summary>
        private void CheckPurifyBlockFeedback(int amount, int startingAmount)
        {
            if (amount != startingAmount)
            {
                int purifyBlockedAmount = startingAmount - amount;
                
                feedbacksActionList.Add(delegate(FeedbackDirectionEnum feedbackDirectionEnum)
                {
                    SpawnBlockFeedback(true, purifyBlockedAmount, feedbackDirectionEnum);
                });

                if (spawnFeedbackCoroutine == null)
                {
                    // Started on this component, unlike the purify and corrupt feedback paths. It
                    // shares the same coroutine field, so only one runs either way.
                    spawnFeedbackCoroutine = StartCoroutine(SpawnPurifyCorruptFeedbacks());
                }
            }
        }

        /// <summary>
        /// Hook that runs after minimize and the first omen modifier. The base version changes
        /// nothing.
        /// </summary>
        protected virtual int GetAfterMinimizePurifyModifier(int amount, GameObject source)
        {
            return amount;
        }
        
        /// <summary>
        /// Only the first call of a batch records the value. Later calls keep the snapshot until
        /// UpdateCorruptionDelay clears the flag.
        /// </summary>
        private void RegisterOldCorruption()
        {
            if (!oldCorruptionRegistered)
            {
                oldCorruptionRegistered = true;
                oldCorruption = currentCorruption;
            }
        }

        /// <summary>
        /// Returns the final amount applied, or -1 when the hit was dodged. Only non-player units
        /// roll dodges. A dodged hit skips all modifiers and leaves corruption unchanged, while
        /// OnCorruptEffects still receives -1.
        /// </summary>
        public virtual int Corrupt(int amount, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            if (this is not PlayerCorruptionStats)
            {
                DodgeEffect effect = effectsList.DodgeEffect;
                if (unitEffects.IsEffectActive(effectsList.SmokeBombEffect))
                {
                    // The dodge check is given the amount after offensive modifiers, the same
                    // value the hit would have had. That amount is computed again below only if
                    // the hit lands.
                    if (effect.CheckDodge(effectsList.SmokeBombEffect.DodgePercentage, unitEffects, false, GetCorruptionWithOffensiveModifiers(amount, corruptionPurifyModifierEnum), source))
                    {
                        // A successful smoke-bomb dodge spends the smoke bomb. A failed one falls
                        // through to the ordinary dodge roll, so a unit can get two chances.
                        unitEffects.IsEffectActive(effectsList.SmokeBombEffect, true, true);

                        amount = -1;
                    }
                    else
                    {
                        amount = CheckDodge(amount, corruptionPurifyModifierEnum, source);
                    }
                }
                else
                {
                    amount = CheckDodge(amount, corruptionPurifyModifierEnum, source);
                }
            }
            if (amount != -1)
            {
                // Offensive modifiers come before defensive ones, so the defences reduce the
                // increased amount.
                amount = GetCorruptionWithOffensiveModifiers(amount, corruptionPurifyModifierEnum);

                if (corruptionPurifyModifierEnum != CorruptionPurifyModifierEnum.PIERCE)
                {
                    int startingAmount = amount;
                    amount = GetCorruptionAmountWithDefensiveModifiers(amount, corruptionPurifyModifierEnum, source);

                    // Reported only when the defences removed something, through both the block
                    // feedback and the OnCorruptionBlocked hook.
                    int corruptionBlockedAmount = startingAmount - amount;
                    if (corruptionBlockedAmount > 0)
                    {
                        CheckCorruptionBlockFeedback(corruptionBlockedAmount);
                        
                        OnCorruptionBlocked(corruptionBlockedAmount, source);
                    }
                }
                
                if (this is PlayerCorruptionStats)
                {
                    // For the player, the omen modifier comes after the defences, so it acts on
                    // what actually got through.
                    amount = ReferenceSingleton<MiscOmensHandler>.Instance.OnPlayerCorruptedFinalModifier(amount);
                }
                
                RegisterOldCorruption();
                
                ChangeCurrentCorruption(amount, corruptionPurifyModifierEnum);
            }
            
            unitEffects.OnCorruptEffects(source, amount);

            if (amount > 0)
            {
                if (playSFX)
                {
                    corruptAction.PlaySFX();
                }

                corrupted = true;

                int feedbackAmount = amount;
                feedbacksActionList.Add(delegate(FeedbackDirectionEnum feedbackDirectionEnum)
                {
                    SpawnPurifyCorruptFeedback(false, feedbackAmount, feedbackDirectionEnum);
                });

                // Logged on every landing corruption, whatever the verbose setting.
                UnityEngine.Debug.Log("spawnFeedbackCoroutine: " + spawnFeedbackCoroutine);
                if (spawnFeedbackCoroutine == null)
                {
                    spawnFeedbackCoroutine = ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(SpawnPurifyCorruptFeedbacks());
                }

                if (updateCorruptionDelayCoroutine == null)
                {
                    updateCorruptionDelayCoroutine = ReferenceSingleton<CoroutineHandler>.Instance.StartCoroutine(UpdateCorruptionDelay(corruptionPurifyModifierEnum));
                }
            }

            DebugExtensions.DebugLogIfVerbose($"{name}: corrupted by {amount}", verbose);

            return amount;
        }
        
        /// <summary>
        /// ANOMALY, CANTBEINCREASEDCORRUPTION and FORCEFULSTREAM pass through unchanged. Otherwise
        /// flat torment and vendetta are added, then the aura doubling, then the subclass hook, and
        /// finally smoke bomb doubles. Example: 4 + 1 + 1 with one aura gives 12, and 24 with smoke
        /// bomb, if the hook leaves it alone.
        /// </summary>
        protected int GetCorruptionWithOffensiveModifiers(int amount, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum)
        {
            if (corruptionPurifyModifierEnum == CorruptionPurifyModifierEnum.ANOMALY || corruptionPurifyModifierEnum == CorruptionPurifyModifierEnum.CANTBEINCREASEDCORRUPTION || corruptionPurifyModifierEnum == CorruptionPurifyModifierEnum.FORCEFULSTREAM)
            {
                return amount;
            }
            
            int tormentEffectAmount = unitEffects.IsEffectActiveGetAmount(effectsList.TormentEffect);
            amount += tormentEffectAmount;

            int vendettaEffectAmount = unitEffects.IsEffectActiveGetAmount(effectsList.VendettaEffect);
            amount += vendettaEffectAmount;
            
            amount = CheckHypersensitiveAuraEffect(amount);
            
            amount = GetCorruptionAmountWithCorruptionIncreaseModifiers(amount);

            if (unitEffects.IsEffectActive(effectsList.SmokeBombEffect))
            {
                amount *= 2;
            }
            
            return amount;
        }

        /// <summary>
        /// Returns -1 on a successful dodge, the marker Corrupt uses to skip the hit, and otherwise
        /// the amount unchanged. It rolls only when the unit has dodge stacks.
        /// </summary>
        protected int CheckDodge(int amount, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum, GameObject source)
        {
            int dodgeAmount = unitEffects.IsEffectActiveGetAmount(effectsList.DodgeEffect);
            if (dodgeAmount > 0)
            {
                if (effectsList.DodgeEffect.CheckDodge(dodgeAmount, unitEffects, true,
                        GetCorruptionWithOffensiveModifiers(amount, corruptionPurifyModifierEnum), source))
                {
                    return -1;
                }
            }
            
            return amount;
        }
        
        /// <summary>
        /// Rock plate is subtracted unless the hit is ANOMALY. Incorruptible then zeroes the whole
        /// hit. Otherwise light shield absorbs part of it and a barrier stack cancels whatever
        /// remains.
        /// </summary>
        protected virtual int GetCorruptionAmountWithDefensiveModifiers(int amount, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum, GameObject source)
        {
            if (corruptionPurifyModifierEnum != CorruptionPurifyModifierEnum.ANOMALY)
            {
                int rockPlateEffectAmount = unitEffects.IsEffectActiveGetAmount(effectsList.RockPlateEffect, true);
                amount -= rockPlateEffectAmount;
                amount = Mathf.Max(amount, 0);
            }

            if (unitEffects.IsEffectActiveWithActivation(effectsList.IncorruptibleEffect, true, true))
            {
                amount = 0;
            }
            else
            {
                bool hasIgnoreLightShield = false;
                // The player ignores light shield for hits from the player or companions while the
                // glowing reactor omen is active, or for AFFLICTIONRELIEF hits while the Behenian
                // hourglass is active.
                if (this is PlayerCorruptionStats)
                {
                    if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayer(source) ||
                        ReferenceSingleton<BattleHandler>.Instance.IsSourceCompanions(source))
                    {
                        if (ReferenceSingleton<HeveliusOmensHandler>.Instance.IsGlowingReactorOmenActive())
                        {
                            hasIgnoreLightShield = true;
                        }
                    }

                    if (ReferenceSingleton<SothisOmensHandler>.Instance.BehenianHourglassActive &&
                        corruptionPurifyModifierEnum == CorruptionPurifyModifierEnum.AFFLICTIONRELIEF)
                    {
                        hasIgnoreLightShield = true;
                    }
                }

                if (!hasIgnoreLightShield)
                {
                    int lightShieldEffectAmount = unitEffects.IsEffectActiveGetAmountAndDecreaseEffect(effectsList.LightShieldEffect, amount);
                    if (lightShieldEffectAmount > 0)
                    {
                        amount -= lightShieldEffectAmount;
                        amount = Mathf.Max(amount, 0);
                    }
                }
                
                // A barrier is spent only if something is left to block, so a hit fully absorbed
                // earlier does not use a stack.
                if (amount > 0)
                {
                    if (unitEffects.IsEffectActiveAndDecreaseEffect(effectsList.BarrierEffect, 1, true, true))
                    {
                        amount = 0;
                    }
                }
            }
            
            return amount;
        }

        /// <summary>
        /// Always queues feedback; Corrupt calls it only when a positive amount was blocked.
        /// </summary>
        private void CheckCorruptionBlockFeedback(int corruptionBlockedAmount)
        {
            feedbacksActionList.Add(delegate(FeedbackDirectionEnum feedbackDirectionEnum)
            {
                SpawnBlockFeedback(false, corruptionBlockedAmount, feedbackDirectionEnum);
            });

            if (spawnFeedbackCoroutine == null)
            {
                spawnFeedbackCoroutine = StartCoroutine(SpawnPurifyCorruptFeedbacks());
            }
        }
        
        /// <summary>
        /// Hook for derived classes, called after the block feedback is queued. The base version
        /// does nothing.
        /// </summary>
        protected virtual void OnCorruptionBlocked(int corruptionBlockedAmount, GameObject source)
        {
        }
        
        /// <summary>
        /// Subclass increase step, applied after the aura doubling and before the smoke-bomb
        /// doubling. The base version returns the amount unchanged.
        /// </summary>
        protected virtual int GetCorruptionAmountWithCorruptionIncreaseModifiers(int amount)
        {
            return amount;
        }

        /// <summary>
        /// Adds the signed amount with no bounds. The value can leave [0, maxCorruption] until
        /// UpdateCorruption clamps it.
        /// </summary>
        protected virtual void ChangeCurrentCorruption(int amount, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum)
        {
            currentCorruption += amount;
        }

        /// <summary>
        /// The comparison uses the value after clamping. Example: at 0, a purify of 5 gives -5,
        /// which is clamped back to 0. The value is unchanged, but purified is set, so
        /// PurifiedMoreThanCorrupted runs. When a batch nets to no change, corruption wins: purify
        /// 3 then corrupt 3 calls CorruptedMoreThanPurified.
        /// </summary>
        private IEnumerator UpdateCorruptionDelay(CorruptionPurifyModifierEnum corruptionPurifyModifierEnum)
        {
            yield return InvokeAlternatives.WaitForFrames(ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption);

            UpdateCorruption(corruptionPurifyModifierEnum);

            if (currentCorruption < oldCorruption)
            {
                PurifiedMoreThanCorrupted();
            }
            else if (currentCorruption > oldCorruption)
            {
                CorruptedMoreThanPurified();
            }
            else if (corrupted)
            {
                CorruptedMoreThanPurified();
            }
            else if (purified)
            {
                PurifiedMoreThanCorrupted();
            }
            
            // Clearing these ends the batch, so the next hit records a fresh snapshot and starts a
            // new delay.
            oldCorruptionRegistered = false;
            updateCorruptionDelayCoroutine = null;

            corrupted = false;
            purified = false;
        }
        
        /// <summary>
        /// Clamps into [0, maxCorruption]; for the player it then passes the clamped value to the
        /// zenith ring check.
        /// </summary>
        protected virtual void UpdateCorruption(CorruptionPurifyModifierEnum corruptionPurifyModifierEnum)
        {
            currentCorruption = Mathf.Clamp(currentCorruption, 0f, maxCorruption);

            if (this is PlayerCorruptionStats)
            {
                ReferenceSingleton<PurifyOmensHandler>.Instance.OnPlayerPurifiedCorruptedCheckZenithRingOmenFeedback(currentCorruption);
            }
        }
        
        protected virtual void CorruptedMoreThanPurified() {}
        protected virtual void PurifiedMoreThanCorrupted() {}

        /// <summary>
        /// Waits the same frame count as the corruption update, so hits landing in the same window
        /// are shown as one sequence.
        /// </summary>
        private IEnumerator SpawnPurifyCorruptFeedbacks()
        {
            // Wait for any following feedbacks spawn in this frame
            yield return InvokeAlternatives.WaitForFrames(ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption);
            
            // The count is taken once, so the pacing is fixed at the start: 0.1 s between items if
            // three or more were queued, else 0.2 s. The loop re-reads Count, so entries added
            // during the waits still play.
            int feedbackAmount = feedbacksActionList.Count;

            // Random starting side, then alternating. Example: RIGHT, LEFT, RIGHT for three
            // entries.
            bool right = Random.Range(0, 2) == 0;

            for (int i = 0; i < feedbacksActionList.Count; i++)
            {
                if (right)
                {
                    feedbacksActionList[i].Invoke(FeedbackDirectionEnum.RIGHT);
                }
                else
                {
                    feedbacksActionList[i].Invoke(FeedbackDirectionEnum.LEFT);
                }

                right = !right;

                yield return new WaitForSeconds(feedbackAmount >= 3 ? 0.1f : 0.2f);
            }
            
            // Nothing can be added between the last loop check and this Clear, since there is no
            // yield in between, so no queued feedback is dropped.
            feedbacksActionList.Clear();

            spawnFeedbackCoroutine = null;
        }

        /// <summary>
        /// Takes a pooled instance keyed by the prefab's name and plays the number at this unit's
        /// position.
        /// </summary>
        private void SpawnPurifyCorruptFeedback(bool purify, int amount, FeedbackDirectionEnum feedbackDirectionEnum)
        {
            ReferenceSingleton<PoolHandler>.Instance.GetObject(purifyCorruptFeedbackPrefab.name)
                .GetComponent<PurifyCorruptTextFeedback>()
                .PlayPurifyCorruptFeedback(amount, purify, transform.position,
                    feedbackDirectionEnum);
        }

        /// <summary>
        /// Same pooled pattern, using the blocked-amount prefab. purifyBlocked tells purify blocks
        /// from corruption blocks.
        /// </summary>
        private void SpawnBlockFeedback(bool purifyBlocked, int amountBlocked, FeedbackDirectionEnum feedbackDirectionEnum)
        {
            ReferenceSingleton<PoolHandler>.Instance.GetObject(blockedFeedbackPrefab.name)
                .GetComponent<PurifyCorruptTextFeedback>()
                .PlayBlockFeedback(purifyBlocked, amountBlocked, transform.position, feedbackDirectionEnum);
        }

        /// <summary>
        /// Float ratio of current to max. With maxCorruption at 0, it gives infinity, or NaN when
        /// corruption is also 0.
        /// </summary>
        public float GetCorruptionPercentage()
        {
            return currentCorruption / maxCorruption;
        }
        
        /// <summary>
        /// The base unit is never considered defeated; only an override can report defeat.
        /// </summary>
        public virtual bool IsDefeated()
        {
            return false;
        }
    }
}
