/*
 * Drives the status effects of a corrupted enemy in battle, on top of UnitEffects. Initialize
 * clears any earlier effects, then queues starting effects from the difficulty level, from an
 * ambush and from the enemy's own data. The overrides and public hooks are then called at each
 * battle phase: turn start and end, end of all turns, purify, purge, reroll, and dice or rune
 * casts. Most phase hooks try a fixed set of effects in order, collect each result in a list and
 * return true when any of them returned true. Gauge hiding and action value modifiers are passed
 * on to sibling components.
 */
using GalreNia;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    public class CorruptedAnimalEffects : UnitEffects
    {
        [Header("Corrupted Animal Effects List")]
        [SerializeField] private CorruptedAnimalEffectsList corruptedAnimalEffectsList;

        [Header("Corrupted Animal Components")]
        [SerializeField] private CorruptedAnimalActivation corruptedAnimalActivation;

        [Header("Corrupted Animal Corruption Gauge")]
        [SerializeField] private CorruptedAnimalCorruptionGauge corruptedAnimalCorruptionGauge;

        [Header("Difficulty Levels")]
        [SerializeField] private DifficultyLevels difficultyLevels;

        /// <summary>
        /// Set by Initialize and read later by the misc-data hooks in the phase methods, so those
        /// methods assume Initialize has already run.
        /// </summary>
        private CorruptedAnimalData corruptedAnimalData;

        /// <summary>
        /// Reset to false by every Initialize; nothing in this class sets it to true.
        /// </summary>
        public bool WaveActivated;

        public CorruptedAnimalEffectsList CorruptedAnimalEffectsList
        {
            get
            {
                return corruptedAnimalEffectsList;
            }
        }

        public void Initialize(CorruptedAnimalData corruptedAnimalData, bool startBattleInitialize)
        {
            this.corruptedAnimalData = corruptedAnimalData;
            // Existing effects are dropped without running their callbacks, so a re-initialized
            // enemy starts clean instead of stacking new starting effects on old ones.
            RemoveAllEffectWithoutCallbacks();
            // Whatever is still listed after the removal is cleared, so the active list is empty
            // before the new effects are queued.
            if (activeEffectsList.Count > 0)
            {
                activeEffectsList.Clear();
            }
            // Difficulty-wide starting effects come first, and each is queued as feedback with its
            // amount rather than applied directly here.
            List<StartingEffect> startingEffectsAmount = difficultyLevels.GetCurrentDifficultyLevelStartingEffects(corruptedAnimalData, startBattleInitialize);
            for (int i = 0; i < startingEffectsAmount.Count; i++)
            {
                StartingEffect effect = startingEffectsAmount[i];
                unitFeedbackHandler.AddFeedbackAndEnqueueEffectFeedback(effect.Effect, effect.EffectAmount, true);
            }

            // Ambush battles add the Ambush marker with no value and Hidden with an infinite
            // amount, on top of the difficulty effects.
            if (ReferenceSingleton<TurnManager>.Instance.AmbushBattle)
            {
                unitFeedbackHandler.AddFeedbackAndEnqueueEffectFeedback(corruptedAnimalEffectsList.Ambush, EffectsValues.NO_VALUE, true);
                unitFeedbackHandler.AddFeedbackAndEnqueueEffectFeedback(corruptedAnimalEffectsList.HiddenEffect, EffectsValues.INFINITY, true);
            }

            StartingEffect[] arrayOfStartingEffects = null;
            // The enemy's own starting effects are chosen by difficulty index, falling back to the
            // last entry when the data defines fewer tiers; for example, with index 3 and only two
            // entries, entry 1 is used.
            int currentDifficultyLevelModifyEnemiesHighestIndex = difficultyLevels.GetCurrentDifficultyLevelModifyEnemiesHighestIndex();
            if (corruptedAnimalData.StartingEffectsList.Count > currentDifficultyLevelModifyEnemiesHighestIndex)
            {
                arrayOfStartingEffects = corruptedAnimalData.StartingEffectsList[currentDifficultyLevelModifyEnemiesHighestIndex].startingEffects;
            }
            else
            {
                arrayOfStartingEffects = corruptedAnimalData.StartingEffectsList.Last().startingEffects;
            }
            for (int i = 0; i < arrayOfStartingEffects.Length; i++)
            {
                StartingEffect effect = arrayOfStartingEffects[i];
                unitFeedbackHandler.AddFeedbackAndEnqueueEffectFeedback(effect.Effect, effect.EffectAmount, true);
            }
            // A unit spawned mid-battle queues its feedback playback now; otherwise the queue
            // waits for OnEndInitializeBattleState, which starts it if anything is queued.
            if (!startBattleInitialize)
            {
                unitFeedbackHandler.EnqueueStartFeedbacksCoroutineActionsQueueState();
            }
            else
            {
                // Joystick detail input is set up only at battle start, and only while a joystick
                // is in use.
                if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                {
                    unitEffectsJoystickInput.InitializeUnitDetailJoystickInput(corruptedAnimalData.unitDetailJoystickInput);
                }
            }

            WaveActivated = false;
        }

        public override void AddEffect(Effect effect, int effectAmount, bool effectFeedback = true, bool callEffectsCallbacks = true, GameObject source = null, bool gainingEffectVFXAndSFX = true, int renderLayer = -1, bool ignoreNegatableByEffectEnum = false)
        {
            // Only the Wave effect passes through the omen delegate, and only when one is
            // registered; its return value replaces effectAmount for the base add and for the
            // sharing below.
            if (effect == corruptedAnimalEffectsList.WaveEffect)
            {
                if (ReferenceSingleton<CellariusOmensHandler>.Instance.TridentOfDepthsWaveOmenAction != null)
                {
                    effectAmount = ReferenceSingleton<CellariusOmensHandler>.Instance.TridentOfDepthsWaveOmenAction(effectAmount);
                }
            }

            base.AddEffect(effect, effectAmount, effectFeedback, callEffectsCallbacks, source, gainingEffectVFXAndSFX, renderLayer, ignoreNegatableByEffectEnum);

            // Sharing runs after the base add, so it uses the amount after any omen rewrite, and
            // it passes this unit's object along with the original source.
            if (IsEffectActive(corruptedAnimalEffectsList.OmniSoulEffect, false, true))
            {
                corruptedAnimalEffectsList.OmniSoulEffect.ShareEffectWithOtherAstreas(source, effect, effectAmount, this.gameObject);
            }
        }

        public void OnEndPlayerTurn()
        {
            // Relief is activated here only when the omen call with true succeeds;
            // OnEndTurnEffects covers the opposite case, activating Relief when the omen call with
            // false returns false.
            if (IsEffectActive(effectsList.ReliefEffect, false, true))
            {
                if(ReferenceSingleton<SothisOmensHandler>.Instance.ActivateTaintedKhepreshOmen(true))
                {
                    IsEffectActiveWithActivation(effectsList.ReliefEffect, false, true);
                }
            }
        }

        #region GameState: CorruptionStart

        public override void OnStartCorruptPlayerState()
        {
            // Both activations run before the base handler.
            IsEffectActiveWithActivation(corruptedAnimalEffectsList.RealityDisruptionEffect, true, true);
            IsEffectActiveWithActivation(corruptedAnimalEffectsList.CorruptedRepairEffect, false, false);
            base.OnStartCorruptPlayerState();
        }

        #endregion

        #region GameState: CorruptionEnd

        /// <summary>
        /// Empty override, so the base end-of-corruption handling is not run for corrupted animals.
        /// </summary>
        public override void OnEndCorruptPlayerState()
        {

        }

        #endregion

        #region OnHand Round Over

        public override void OnEndOfAllTurns()
        {
            // Base end-of-turns effects run before the data's custom hook and the effects below.
            base.OnEndOfAllTurns();

            // The custom end-of-all-turns hook is gated by the same
            // EnableCustomOnBeforeDrawDicePhaseEffects flag as the before-draw hook.
            if(corruptedAnimalData.EnableUnitsMiscData && corruptedAnimalData.UnitsMiscData.EnableCustomOnBeforeDrawDicePhaseEffects)
            {
                corruptedAnimalData.UnitsMiscData.OnEndOfAllTurns();
            }

            IsEffectActiveWithActivation(corruptedAnimalEffectsList.FabricateSentinelsEffect, false, true);
            IsEffectActiveWithActivation(corruptedAnimalEffectsList.DeclineEffect, false, false);
            IsEffectActiveWithActivation(corruptedAnimalEffectsList.HatchingChrysalisEffect, false, false);
            IsEffectActiveWithActivation(corruptedAnimalEffectsList.GrimAwakeningEffect, false, false);
            IsEffectActiveWithActivation(corruptedAnimalEffectsList.CorruptedDodgeEffect, true, false);
            IsEffectActiveWithOptionalActivation(corruptedAnimalEffectsList.DiceGorgerEffect, false, false);
            // One stack of Disoriented is removed each time all turns end, so 3 stacks become 2.
            IsEffectActiveAndDecreaseEffect(effectsList.DisorientedEffect, 1, true, true); //Decrease when corrupt astrea
        }

        #endregion
        
        /// <summary>
        /// Starts playback of the feedback queued by Initialize, which left the queue unstarted
        /// during battle-start initialization.
        /// </summary>
        public void OnEndInitializeBattleState()
        {
            unitFeedbackHandler.StartFeedbacksCoroutineIfAnyFeedbackOnQueue();
        }

        #region OnHand Round Start

        public override bool OnBeforeDrawDicePhaseEffects()
        {
            // Every check is added to the list before the final Contains, so each effect still
            // gets its activation after an earlier one has returned true.
            List<bool> evaluateBoolResults = new List<bool>();

            evaluateBoolResults.Add(base.OnBeforeDrawDicePhaseEffects());

            if (corruptedAnimalData.EnableUnitsMiscData && corruptedAnimalData.UnitsMiscData.EnableCustomOnBeforeDrawDicePhaseEffects)
            {
                corruptedAnimalData.UnitsMiscData.OnBeforeDrawDicePhaseEffects();
            }

            evaluateBoolResults.Add(IsEffectActiveWithActivation(corruptedAnimalEffectsList.HiddenEffect, true, true));
            evaluateBoolResults.Add(IsEffectActiveWithActivation(corruptedAnimalEffectsList.HiddenCorruptionSourceLinkEffect, true, true));

            // The && stops early: if Boost activates, the link variant is not tried. The boost is
            // cleared only when neither activates, and that counts as a change only if the unit
            // had been boosted.
            if(!IsEffectActiveWithActivation(corruptedAnimalEffectsList.BoostEffect, true, true)
                && !IsEffectActiveWithActivation(corruptedAnimalEffectsList.BoostCorruptionSourceLinkEffect, true, true))
            {
                //Whenever it stops boost
                UnitsDiceActivation unitsDiceActivation = GetComponent<UnitsDiceActivation>();
                if (unitsDiceActivation.IsBoosted)
                {                    
                    evaluateBoolResults.Add(true);                    
                }
                unitsDiceActivation.Boosted(false);
            }

            // Blighted Soul and Obscure are checked only on battle turn 2, and each one that
            // applies hides its part of the corruption gauge.
            if(ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentBattle.BattleTurnCounter == 2)
            {
                if (IsEffectActiveWithOptionalActivation(corruptedAnimalEffectsList.BlightedSoulEffect, true, false))
                {
                    ToggleHideCorruption(true);
                    evaluateBoolResults.Add(true);
                }
                if (IsEffectActiveWithActivation(corruptedAnimalEffectsList.ObscureEffect, true, false))
                {
                    ToggleHideOverCorruption(true);
                    evaluateBoolResults.Add(true);
                }
            }

            evaluateBoolResults.Add(IsEffectActiveWithActivation(corruptedAnimalEffectsList.SingularityGoddessEffect, false, true));

            return evaluateBoolResults.Contains(true);
        }

        /// <summary>
        /// Passed straight to the gauge component; the turn-2 Blighted Soul check calls it with
        /// true.
        /// </summary>
        public void ToggleHideCorruption(bool value)
        {
            corruptedAnimalCorruptionGauge.ToggleHideCorruption(value);
        }

        public void ToggleHideOverCorruption(bool value)
        {
            corruptedAnimalCorruptionGauge.ToggleHideOverCorruption(value);
        }

        #endregion

        #region OnHand END

        public bool EndPlayerTurnEffects()
        {
            // Uses the same list-and-Contains form as the other hooks even though it holds one
            // entry, so it simply returns whether Shadow Mantle was removed.
            List<bool> evaluateBoolResults = new List<bool>();
            evaluateBoolResults.Add(IsEffectActiveRemoveEffect(effectsList.ShadowMantleEffect, true));
            return evaluateBoolResults.Contains(true);
        }

        #endregion

        #region Hand Round of Battle Turn

        #region StartTurn

        public override bool OnStartTurnEffects()
        {
            List<bool> evaluateBoolResults = new List<bool>();
            // Base start-of-turn effects run first, then the four effects in order; the result is
            // true if any of them returned true.
            evaluateBoolResults.Add(base.OnStartTurnEffects());

            evaluateBoolResults.Add(IsEffectActiveWithActivation(effectsList.RuinEffect, false, true));
            evaluateBoolResults.Add(IsEffectActiveWithActivation(effectsList.NefariousPulseEffect, false, true));
            evaluateBoolResults.Add(IsEffectActiveWithActivation(corruptedAnimalEffectsList.DecayEffect, false, true));
            evaluateBoolResults.Add(IsEffectActiveWithOptionalActivation(corruptedAnimalEffectsList.DismalCycleEffect, false, true));
            return evaluateBoolResults.Contains(true);
        }
        #endregion

        #region EndTurn

        public override bool OnEndTurnEffects()
        {
            List<bool> evaluateBoolResults = new List<bool>();

            // Aphotic Instinct activates only with more than one Decline stack: 2 triggers it, 1
            // does not. It runs first, and its result is not part of the return value.
            if(IsEffectActiveGetAmount(corruptedAnimalEffectsList.DeclineEffect, false) > 1)
            {
                IsEffectActiveWithActivation(corruptedAnimalEffectsList.AphoticInstinctEffect, true, true);
            }

            // Relief activates here only when the omen call returns false; otherwise
            // OnEndPlayerTurn handles it.
            if (!ReferenceSingleton<SothisOmensHandler>.Instance.ActivateTaintedKhepreshOmen(false))
            {
                evaluateBoolResults.Add(IsEffectActiveWithActivation(effectsList.ReliefEffect, false, true));
            }

            // Base end-of-turn effects run after Relief and before Unholy Mist.
            evaluateBoolResults.Add(base.OnEndTurnEffects());

            //THIS SHOULD BE ALWAYS THE LAST!!!!!!!!!!!!!!!!!!!!!!!!!!
            evaluateBoolResults.Add(IsEffectActiveWithActivation(effectsList.UnholyMistEffect, true, true));

            return evaluateBoolResults.Contains(true);
        }

        #endregion EndTurn

        #endregion

        #region PurifyCorruption
        /// <summary>
        /// Placed on the gameObject PURIFIED for effects that need to be triggered before UpdateCorruption
        /// </summary>
        public void OnPurifyEffectsBeforeCurrentCorruptionUpdate(float currentCorruption, GameObject source)
        {
            // Both Thorn variants react only when the unit still had corruption and a source
            // object exists, since each is given that source.
            if (currentCorruption > 0)
            {
                if (source != null)
                {
                    IsEffectActiveWithActivationWithSource(effectsList.ThornEffect, source, false, true);
                    IsEffectActiveWithActivationWithSource(corruptedAnimalEffectsList.ThornCorruptionSourceLinkEffect, source, false, true);
                }
            }
        }
        public override void OnPurifyEffects(float currentCorruption, GameObject source, int purifyAmount)
        {
            // Base purify handling runs first, then Eldritch Connection forwards the full
            // purifyAmount to the boss.
            base.OnPurifyEffects(currentCorruption, source, purifyAmount);

            if (IsEffectActive(corruptedAnimalEffectsList.EldritchConnectionEffect, true, true))
            {
                corruptedAnimalEffectsList.EldritchConnectionEffect.DealPurificationToBoss(purifyAmount);
            }

            if (corruptedAnimalData.EnableUnitsMiscData && corruptedAnimalData.UnitsMiscData.EnableCustomOnPurifyEffects)
            {
                corruptedAnimalData.UnitsMiscData.CustomOnPurifyEffects();
            }

            IsEffectActiveWithActivation(corruptedAnimalEffectsList.OutbreakEffect, false, false);

            // The remaining effects wait FramesToWaitToUpdateCorruption + 1 frames, one more than
            // the battle handler's corruption-update wait, so they run after that update;
            // currentCorruption is the value captured at call time and is not re-read.
            InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance,
                ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 1, () =>
                {
                    if (currentCorruption > 0)
                    {
                        IsEffectActiveWithActivationWithPurifyAmountAndSource(corruptedAnimalEffectsList.CrimsonEquinoxEffect, purifyAmount, source, false, false);
                        IsEffectActiveWithActivationWithSource(corruptedAnimalEffectsList.VengefulStabEffect, source, false, false);
                        IsEffectActiveWithActivationWithSource(corruptedAnimalEffectsList.UncontrollableMeissaEffect, source, false, false);
                        IsEffectActiveWithActivation(corruptedAnimalEffectsList.UnpredictableEffect, false, false);
                    }
                }, false);
        }
        #endregion PurifyCorruption

        #region SpecialCorruptionEvents

        #region Purged Corruption

        public bool OnPurgedEffects()
        {
            List<bool> evaluateBoolResults = new List<bool>();

            evaluateBoolResults.Add(IsEffectActiveWithActivation(corruptedAnimalEffectsList.CursedSpiritEffect, false, true));
            evaluateBoolResults.Add(IsEffectActiveWithActivation(corruptedAnimalEffectsList.BlightedSoulEffect, false, true));
            evaluateBoolResults.Add(IsEffectActiveWithActivation(corruptedAnimalEffectsList.CursedBubbleEffect, true, true));
            evaluateBoolResults.Add(IsEffectActiveWithOptionalActivation(corruptedAnimalEffectsList.DeepnessPresenceEffect, true, true));
            evaluateBoolResults.Add(IsEffectActiveWithActivation(corruptedAnimalEffectsList.DeathBombEffect, false, true));
            evaluateBoolResults.Add(IsEffectActiveWithActivation(corruptedAnimalEffectsList.WaveEffect, false, true)); //This must be last because it can kill enemy.

            return evaluateBoolResults.Contains(true);
        }

        #endregion Purged Corruption

        #region OnRerolled

        public void OnRerollEffects(int diceRerolledAmount)
        {
            int bladesOfPainEffectAmount = IsEffectActiveGetAmount(corruptedAnimalEffectsList.BladesOfPainEffect, false);
            // Blades of Pain receives both the number of dice rerolled and its own stack count;
            // with zero stacks nothing happens.
            if (bladesOfPainEffectAmount > 0)
            {
                corruptedAnimalEffectsList.BladesOfPainEffect.ActivateAction(gameObject, diceRerolledAmount, bladesOfPainEffectAmount);
            }
        }

        #endregion

        #region OnRunePlayed/OnDiceCasted

        public override void OnSpecificDiceCasted(Dice dice)
        {
            // Each effect in OnDicePlayedEffects is tried with false, then Corrupted Moonlight
            // with true; the base handler runs last, after Crimson Solstice.
            for (int i = 0; i < corruptedAnimalEffectsList.OnDicePlayedEffects.Length; i++)
            {
                ActivateDiceSpecificEffects(corruptedAnimalEffectsList.OnDicePlayedEffects[i], dice, false);
            }

            ActivateDiceSpecificEffects(corruptedAnimalEffectsList.CorruptedMoonlightEffect, dice, true);

            IsEffectActiveWithActivation(corruptedAnimalEffectsList.CrimsonSolsticeEffect, false, false);
            base.OnSpecificDiceCasted(dice);
        }

        public override void OnRuneCasted(BattleActions.RuneInstance runeInstance)
        {
            // The source-based activations get null, because no source object is passed in with a
            // rune cast.
            IsEffectActiveWithActivationWithSource(corruptedAnimalEffectsList.SingularityGoddessEffect, null, false, false);
            IsEffectActiveWithActivation(corruptedAnimalEffectsList.CrimsonSolsticeEffect, false, false);
            IsEffectActiveWithActivation(corruptedAnimalEffectsList.DismalCycleEffect, true, true);
            IsEffectActiveWithActivationWithSource(corruptedAnimalEffectsList.SaiphsHelp, null, false, false);
            IsEffectActiveWithActivationWithSource(corruptedAnimalEffectsList.VirtueEaterEffect, null, false, false);

            // Eldritch Influence fires only for rune actions that have no mandatory interaction.
            if (!runeInstance.Rune.BattleAction.BaseBattleActionData.HasMandatoryBattleActionInteractionEnum())
            {
                //Damaging there
                IsEffectActiveWithActivation(corruptedAnimalEffectsList.EldritchInfluenceEffect, true, true);
            }
        }

        #endregion OnRunePlayed/OnDiceCasted

        #endregion SpecialCorruptionEvents

        #region EffectsValueToModify

        public override void ToggleActionValueModifier(ActionValueModifier actionValueModifier)
        {
            // Action value modifiers live on the activation component, so both overrides only pass
            // the call on.
            corruptedAnimalActivation.ToggleActionValueModifier(actionValueModifier);
        }

        public override void UpdateActionValueModifier()
        {
            corruptedAnimalActivation.UpdateActionValueModifier();
        }

        #endregion

        #region CorruptionActions

        public int IsEnemyCriticalCorruptionCheckCritical(int corruptionAmount)
        {
            // Returns corruptionAmount unchanged when Corrupted Critical has no stacks; otherwise
            // the effect computes the new amount from its stack count and this unit.
            int criticalEffectAmount = IsEffectActiveGetAmount(corruptedAnimalEffectsList.CorruptedCriticalEffect, false);
            if (criticalEffectAmount > 0)
            {
                return corruptedAnimalEffectsList.CorruptedCriticalEffect.GetCorruptionAmount(criticalEffectAmount, corruptionAmount, this);
            }

            return corruptionAmount;
        }

        public float IsHiddenActiveDecreaseAndLeaveHiddenAnimation()
        {
            // Removes one Hidden stack and returns how long the leave-hidden animation lasts, or 0
            // when Hidden was not active, so callers can wait that long.
            if (IsEffectActiveAndDecreaseEffect(corruptedAnimalEffectsList.HiddenEffect, 1, true, true))
            {
                return corruptedAnimalEffectsList.HiddenEffect.LeaveHiddenAnimationGetHiddenAnimationTime(this.gameObject);
            }
            return 0;
        }

        public bool IsStunningAuraActive()
        {
            return IsEffectActive(corruptedAnimalEffectsList.StunningAuraEffect, true, false); 
        }

        public bool IsSilencingAuraActive(bool feedback)
        {
            return IsEffectActive(corruptedAnimalEffectsList.SilencingAuraEffect, feedback, true); 
        }

        public bool IsSilencingAuraActiveWithActivation()
        {
            return IsEffectActiveWithActivation(corruptedAnimalEffectsList.SilencingAuraEffect, false, true); 
        }

        public bool IsParalyzingAuraActive()
        {
            return IsEffectActive(corruptedAnimalEffectsList.ParalyzingAuraEffect, false, true);
        }

        public bool IsAphoticInstinctActiveAndWithNoDoom()
        {
            // The first checks pass feedback false, so nothing is shown when Doom blocks the
            // result; the repeat with feedback true runs only once the result is known to be true.
            if(IsEffectActive(corruptedAnimalEffectsList.AphoticInstinctEffect, false, true)
                && !IsEffectActive(effectsList.DoomEffect, false, true))
            {
                IsEffectActive(corruptedAnimalEffectsList.AphoticInstinctEffect, true, true);
                return true;
            }
            return false;
        }

        public int IsDuskyConversionActive()
        {
            // Despite the Is prefix, this returns the Dusky Conversion stack count, which is 0
            // when the effect is absent.
            return IsEffectActiveGetAmount(corruptedAnimalEffectsList.DuskyConversion, false);
        }

        public void IsDeepnessPresenceActiveWithActivation()
        {
            IsEffectActiveWithActivation(corruptedAnimalEffectsList.DeepnessPresenceEffect, false, true);
        }

        public bool IsEnemyCursedSandsCheckCursedSands(DiceInstance diceInstance)
        {
            // Returns false when there are no Cursed Sands stacks; otherwise the effect decides
            // from the die, the stack count and this unit.
            int CursedSandsEffect = IsEffectActiveGetAmount(corruptedAnimalEffectsList.CursedSandsEffect, false);
            if (CursedSandsEffect > 0)
            {
                if(corruptedAnimalEffectsList.CursedSandsEffect.CheckCursedSands(diceInstance, CursedSandsEffect, this))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Basically the check to IsEffectActive but adding the StartingEffectActivation
        /// </summary>
        public bool IsDiceGorgerActiveWithAtLeastOneAmount()
        {
            // The amount is read before activation, so the result reflects the stacks held
            // beforehand; for example, 1 stack returns true even if activation changes it.
            int diceGorgerEffectAmount = IsEffectActiveGetAmount(corruptedAnimalEffectsList.DiceGorgerEffect, false);
            IsEffectActiveWithActivation(corruptedAnimalEffectsList.DiceGorgerEffect, false, false);
            return diceGorgerEffectAmount > 0;
        }

        public int IsDeclineActiveGetAmount()
        {
            return IsEffectActiveGetAmount(corruptedAnimalEffectsList.DeclineEffect, false);
        }


        #endregion CorruptionActions
        #region UILogic

        public void ClearFeedbacksActionList()
        {
            unitFeedbackHandler.ClearFeedbacksActionList();
        }

        #endregion UILogic
    }
}
