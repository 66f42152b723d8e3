/*
 * Holds a corrupted animal's corruption and over-corruption values on top of the shared
 * CorruptionStats flow and mirrors each change onto CorruptedAnimalCorruptionGauge. Initialize
 * derives the starting corruption from the animal data, difficulty, area progress and run
 * modifiers, then hands it to the gauge, which treats it as the maximum. Purify and Corrupt go
 * through base-class pipelines whose overridden hooks add enemy effects, omens and player bonuses.
 * ChangeCurrentCorruption adds each positive change to over-corruption, and UpdateCorruption
 * pushes both values to the gauge. Defeat is latched in enemyDefeated, so EnemyDefeated removes
 * the animal only once and later corruption is ignored.
 */
using System.Collections.Generic;
using FMODUnity;
using Astrea.GameStates;
using Astrea.RunModifiers;
using GalreNia;
using NaughtyAttributes;
using Rewired;
using UnityEngine;

namespace Astrea
{
    public class CorruptedAnimalCorruptionStats : CorruptionStats
    {
        [Header("Corrupted Animal Components")]
        [SerializeField] CorruptedAnimalCorruptionGauge corruptedAnimalCorruptionGauge;
        [SerializeField] CorruptedAnimalEffects corruptedAnimalEffects;
        [SerializeField] CorruptedAnimalOverCorruption corruptedAnimalOverCorruption;

        [Header("Corrupted Animal Effects")]
        [SerializeField] CorruptedAnimalEffectsList corruptedAnimalEffectsList;

        [Header("Map Handler")]
        [SerializeField] MapHandler mapHandler;

        [Header("Difficulty Level")]
        [SerializeField] DifficultyLevels difficultyLevels;

        [Header("Debug")]
        [SerializeField] EnemyDebug enemyDebug;

        public CorruptedAnimalOverCorruption CorruptedAnimalOverCorruption => corruptedAnimalOverCorruption;
        public CorruptedAnimalData CorruptedAnimalData => corruptedAnimalData;
        public bool InfinityCorruption => infinityCorruption;

        public void SetInfinityCorruption(bool value) => infinityCorruption = value;

        [ShowNonSerializedField]
        protected float currentOverCorruption;
        /// <summary>
        /// Over-corruption is capped at this value wherever it grows here, which lets the gauge
        /// detect the maximum by equality.
        /// </summary>
        protected float maxOverCorruption;

        private CorruptedAnimalData corruptedAnimalData;
        private bool infinityCorruption;

        /// <summary>
        /// Sentinel starting corruption that the gauge shows as ∞; the modifiers in Initialize and
        /// ChangeCurrentCorruption's negative changes skip it.
        /// </summary>
        private const int INFINITY_CORRUPTION_VALUE = 999;

        /// <summary>
        /// Set on the first defeat and cleared by Initialize and the two ModifyMax...AnimatedFill
        /// paths. While it is set, IsDefeated is true and any positive corruption change zeroes
        /// corruption instead.
        /// </summary>
        private bool enemyDefeated;

        public bool OverCorrupted => corruptedAnimalCorruptionGauge.OverCorrupted;

        private bool disableOverCorruptionForTutorial;

        public void SetDisableOverCorruptionForTutorial(bool value) => disableOverCorruptionForTutorial = value;

        /// <summary>
        /// Debug shortcut for release builds with debug enabled. Holding Q and R, or holding the
        /// left shoulder and pressing inspect, sets corruption and both maxima to 1, so the next
        /// purify defeats the enemy.
        /// </summary>
        private void Update()
        {
            if (mapHandler.GameController.IsReleaseBuildWithDebug)
            {
                if (Input.GetKey(KeyCode.Q) && Input.GetKey(KeyCode.R) || (ReferenceSingleton<InputManager>.Instance.GetLeftShoulderButtonHeld() && ReferenceSingleton<InputManager>.Instance.GetInspectButtonDown()))
                {
                    currentCorruption = 1;
                    maxCorruption = 1;
                    maxOverCorruption = 1;
                    corruptedAnimalCorruptionGauge.UpdateCorruptionGauge(currentCorruption, currentOverCorruption);
                }
            }
        }

        /// <summary>
        /// The gauge animates with the new values first, then the stored values follow. Clearing
        /// enemyDefeated lets this call bring a defeated enemy back.
        /// </summary>
        public void ModifyMaxCorruption(float newCurrentCorruption, float newMaxCorruption, float extraFillDuration, bool changingToInfinityCorruption = false)
        {
            corruptedAnimalCorruptionGauge.ModifyMaxCorruptionAnimatedFill(newCurrentCorruption, newMaxCorruption, extraFillDuration, changingToInfinityCorruption);

            maxCorruption = newMaxCorruption;
            currentCorruption = newCurrentCorruption;
            enemyDefeated = false;
        }

        /// <summary>
        /// Computes the starting corruption and the maximum over-corruption, then resets
        /// over-corruption and the defeat latch. The one-HP debug option sets everything to 1.
        /// Otherwise the value is picked from the animal data's range by battle progress, then
        /// raised by anomaly level, the vitality modifier and the grim exchange modifier, each
        /// rounding its increase up.
        /// </summary>
        public void Initialize(CorruptedAnimalData corruptedAnimalData, bool startBattleInitialize)
        {
            this.corruptedAnimalData = corruptedAnimalData;

            if (enemyDebug.allEnemiesOneHP)
            {
                currentCorruption = 1;
                maxCorruption = 1;
                maxOverCorruption = 1;
            }
            else
            {
                int highestDifficultyLevelIndex = difficultyLevels.GetCurrentDifficultyLevelModifyEnemiesHighestIndex();

                RangedInt minMaxCorruption = corruptedAnimalData.GetStartingCorruption(highestDifficultyLevelIndex, mapHandler.CurrentAreaIndex);
                float modifiedCurrentCorruption = 0;

                // Ambush battles always use the minimum, as does a range whose maximum is 0.
                if (ReferenceSingleton<TurnManager>.Instance.AmbushBattle)
                    modifiedCurrentCorruption = minMaxCorruption.minValue;
                else if (minMaxCorruption.maxValue != 0)
                {
                    int currentAreaLevel = mapHandler.CurrentAreaLevelIndex;
                    // Count minus one, so the last battle index maps to 1; a single battle index
                    // is kept at 1 so it uses the minimum starting corruption.
                    float maxAreaLevels = (float)Mathf.Max(mapHandler.BattleIndexes.Count - 1, 1);
                    float battleNumber = 0;

                    // Finds the position of the current level among the area's battle levels; if
                    // it is not found, battleNumber stays 0 and the minimum is used.
                    for (int i = 0; i < mapHandler.BattleIndexes.Count; i++)
                    {
                        if (mapHandler.BattleIndexes[i] == mapHandler.CurrentAreaLevelIndex)
                            battleNumber = i;
                    }

					float valueDifference = minMaxCorruption.maxValue - minMaxCorruption.minValue;
					// The expression reduces to battleNumber / maxAreaLevels, a linear step from
					// the minimum to the maximum. Example: a range of 10 to 20 with four battles
					// gives maxAreaLevels 3. The third battle (index 2) gives (2 - 3) / 3 + 1 =
					// 0.667, so 10 + 6.67 = 16.67, later rounded up to 17.
					modifiedCurrentCorruption = ((battleNumber - maxAreaLevels) / maxAreaLevels + 1) * valueDifference + minMaxCorruption.minValue;
                }
                else
                    modifiedCurrentCorruption = minMaxCorruption.minValue;

                // Each modifier adds the ceiling of a percentage of the running value and is
                // skipped for the 999 sentinel, so infinite enemies stay exactly 999. Example: 17
                // at 0.2 adds ceil(3.4) = 4, giving 21.
                if (!corruptedAnimalData.IgnoreAnomalyLevelStartingCorruptionModifier && modifiedCurrentCorruption != INFINITY_CORRUPTION_VALUE)
                {
                    float anomalyLevelCorruption = difficultyLevels.GetCurrentDifficultyLevelIncreaseMaxCorruptionPercentage();
                    modifiedCurrentCorruption += Mathf.CeilToInt(modifiedCurrentCorruption * anomalyLevelCorruption);
                }

                if (ReferenceSingleton<RunModifiersManager>.Instance.MonstrousVitalityRunModifierAmount > 0 && modifiedCurrentCorruption !=  INFINITY_CORRUPTION_VALUE)
                    modifiedCurrentCorruption += Mathf.CeilToInt(modifiedCurrentCorruption * ReferenceSingleton<RunModifiersManager>.Instance.MonstrousVitalityRunModifierAmount);

                GrimExchangeRunModifier grimExchangeRunModifier = ReferenceSingleton<RunModifiersManager>.Instance.GrimExchangeRunModifier;

                if (grimExchangeRunModifier != null)
                {
                    if (modifiedCurrentCorruption != INFINITY_CORRUPTION_VALUE)
                    {
                        // The reinforced amount is recorded from the value before the
                        // lose-corruption percentage is added to it below.
                        grimExchangeRunModifier.ReinforcedAmounts.Add(new GrimExchangeRunModifier.ReinforcedAmount(gameObject, Mathf.CeilToInt(modifiedCurrentCorruption * grimExchangeRunModifier.ApplyReinforcedPercentage)));

                        modifiedCurrentCorruption += Mathf.CeilToInt(modifiedCurrentCorruption * grimExchangeRunModifier.LoseCorruptionPercentage);
                    }
                    else if (corruptedAnimalData.CorruptedAnimalName == "Voidsmith")
                        grimExchangeRunModifier.VoidsmithBattle(gameObject);
                }

                // Current and maximum are set equal, so the enemy starts at full corruption.
                currentCorruption = Mathf.Ceil(modifiedCurrentCorruption);
                maxCorruption = Mathf.Ceil(modifiedCurrentCorruption);
                maxOverCorruption = corruptedAnimalData.GetMaxOverCorruption(highestDifficultyLevelIndex);

                // The battle-start path leaves out the omen bonus on maximum over-corruption. The
                // other path adds it, including re-initialization through OnToggleEnemyOneHP when
                // the debug option is off.
                if (!startBattleInitialize)
                    maxOverCorruption += ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.GetCrypticMementoOmenActionAmount();
            }

            currentOverCorruption = 0;

            corruptedAnimalCorruptionGauge.Initialize(currentCorruption, maxOverCorruption, startBattleInitialize);

            // Derived from the final value after the gauge call; the gauge runs its own check
            // against the same sentinel.
            infinityCorruption = currentCorruption == INFINITY_CORRUPTION_VALUE;

            enemyDefeated = false;
            spawnFeedbackCoroutine = null;
        }

        /// <summary>
        /// The gauge drains its over-corruption bar, then the stored values take the new ones; like
        /// ModifyMaxCorruption, this clears the defeat latch.
        /// </summary>
        public void ModifyMaxOverCorruptionAnimatedFill(float newCurrentOverCorruption, float newMaxOverCorruption, float extraFillDuration)
        {
            corruptedAnimalCorruptionGauge.ModifyMaxOverCorruptionAnimatedFill(newCurrentOverCorruption, newMaxOverCorruption, extraFillDuration);

            maxOverCorruption = newMaxOverCorruption;
            currentOverCorruption = newCurrentOverCorruption;
            enemyDefeated = false;
        }

        /// <summary>
        /// Shifts the maximum by amount and keeps it between 1 and 99; the gauge is passed the
        /// current value capped at the new maximum. Example: maximum 5, current 4 and amount -2
        /// give a maximum of 3. The gauge then receives 3, which equals the maximum and can trigger
        /// the over-corrupted sequence.
        /// </summary>
        public void ModifyMaxOverCorruption(int amount)
        {
            maxOverCorruption += (float)amount;
            maxOverCorruption = Mathf.Clamp(maxOverCorruption, 1, 99);
            corruptedAnimalCorruptionGauge.ModifyMaxOverCorruption(maxOverCorruption);
            corruptedAnimalCorruptionGauge.UpdateCorruptionGauge(currentCorruption, Mathf.Min(currentOverCorruption, maxOverCorruption));
        }

        /// <summary>
        /// Sets the maximum exactly, with no clamping, and empties over-corruption; the gauge
        /// update with 0 also clears the gauge's over-corrupted latch.
        /// </summary>
        public void ModifyMaxOverCorruptionExactlyNewAmountAndZero(int amount)
        {
            maxOverCorruption = amount;
            currentOverCorruption = 0;
            corruptedAnimalCorruptionGauge.ModifyMaxOverCorruption(maxOverCorruption);
            corruptedAnimalCorruptionGauge.UpdateCorruptionGauge(currentCorruption, currentOverCorruption);
        }

        /// <summary>
        /// Changes over-corruption directly, capped at the maximum, without touching corruption.
        /// </summary>
        public void ModifyOverCorruption(int amount)
        {
            currentOverCorruption += amount;
            currentOverCorruption = Mathf.Min(currentOverCorruption, maxOverCorruption);
            corruptedAnimalCorruptionGauge.UpdateCorruptionGauge(currentCorruption, currentOverCorruption);
        }

        public int Purify(int amount, GameObject source, bool playSFX)
        {
            return Purify(amount, source, CorruptionPurifyModifierEnum.NONE, playSFX);
        }

        /// <summary>
        /// Runs effect hooks before and after the base purify. A triggered corrupted dodge replaces
        /// the amount with -1 before the base call. The after-purify effects run only for a
        /// positive result or the infinite-purify value, and effects receive infinite purify as
        /// 999.
        /// </summary>
        public override int Purify(int amount, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            CorruptedAnimalEffects corruptedAnimalEffects = unitEffects as CorruptedAnimalEffects;
            corruptedAnimalEffects.OnPurifyEffectsBeforeCurrentCorruptionUpdate(currentCorruption, source); // Status

            int corruptedDodgeAmount = unitEffects.IsEffectActiveGetAmount(corruptedAnimalEffectsList.CorruptedDodgeEffect, false);
            if (corruptedDodgeAmount > 0 && corruptedAnimalEffectsList.CorruptedDodgeEffect.CheckDodgePurify(corruptedDodgeAmount, unitEffects, source, corruptionPurifyModifierEnum))
                amount = -1;

            // Taken before base.Purify can change amount, so it records only whether the dodge
            // replaced it; the Syzygy omen fires only when no dodge happened.
            bool dodgePurified = amount != -1;
            amount = base.Purify(amount, source, corruptionPurifyModifierEnum, playSFX);

            if (dodgePurified) // Omens
                ReferenceSingleton<PurifyOmensHandler>.Instance.OnEnemyPurifiedSyzygyStarDealCorruption(gameObject);

            if (amount > 0 || amount == EffectsValues.INFINITY_PURIFY)
            {
                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterAchievement.OnEnemyPurified(amount, this, source);

                if (unitEffects.IsEffectActive(corruptedAnimalEffectsList.HatchingChrysalisEffect, false, true))
                    corruptedAnimalEffectsList.HatchingChrysalisEffect.IncreaseSerenity(gameObject);

                if (unitEffects.IsEffectActive(corruptedAnimalEffectsList.AphoticInstinctEffect, false, true))
                    corruptedAnimalEffectsList.AphoticInstinctEffect.DecreaseDoom(unitEffects, amount == EffectsValues.INFINITY_PURIFY ? INFINITY_CORRUPTION_VALUE : amount);

                if (unitEffects.IsEffectActive(corruptedAnimalEffectsList.VortexBubbleEffect, false, true))
                {
                    if (corruptedAnimalEffectsList.VortexBubbleEffect.CheckVortexBubbleEffect(amount == EffectsValues.INFINITY_PURIFY ? INFINITY_CORRUPTION_VALUE : amount))
                        unitEffects.IsEffectActiveWithActivation(corruptedAnimalEffectsList.VortexBubbleEffect, false, false);
                }

                // Deferred by the battle handler's corruption-update frame count plus two. If the
                // enemy is defeated by then, the wave check is skipped.
                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, ReferenceSingleton<BattleHandler>.Instance.FramesToWaitToUpdateCorruption + 2, () =>
                {
                    if (!IsDefeated())
                    {
                        int waveAmount = unitEffects.IsEffectActiveGetAmount(corruptedAnimalEffectsList.WaveEffect, false);
                        if (waveAmount > 0)
                            corruptedAnimalEffectsList.WaveEffect.CheckWaveTrigger(waveAmount, gameObject);
                    }
                });

                // While this effect is active, purifying also builds over-corruption, capped at
                // the maximum, unless the effect that blocks over-corruption is active.
                if (corruptedAnimalEffects.IsEffectActive(corruptedAnimalEffectsList.DeepnessPresenceEffect, false, true))
                {
                    if (!unitEffects.IsEffectActiveWithActivation(corruptedAnimalEffectsList.DontOvercorruptEffect, true, true))
                    {
                        currentOverCorruption += amount == EffectsValues.INFINITY_PURIFY ? INFINITY_CORRUPTION_VALUE : amount;
                        currentOverCorruption = Mathf.Min(currentOverCorruption, maxOverCorruption);
                    }
                }

                if (unitEffects.IsEffectActive(corruptedAnimalEffectsList.UncontrollableMeissaEffect, false, true))
                    corruptedAnimalEffectsList.UncontrollableMeissaEffect.MeissaPurified(source, this);
            }

            return amount;
        }

        /// <summary>
        /// Example: a purify of 5 against a link amount of 3 leaves 2, and a larger link leaves 0
        /// instead of a negative value. The reduced value then goes through the base defensive
        /// modifiers.
        /// </summary>
        protected override int GetPurifyAmountWithDefensiveModifiers(int amount)
        {
            int skinCorruptionSourceLinkAmount = unitEffects.IsEffectActiveGetAmount(corruptedAnimalEffectsList.SkinCorruptionSourceLinkEffect, true);
            amount = Mathf.Max(amount - skinCorruptionSourceLinkAmount, 0);

            return base.GetPurifyAmountWithDefensiveModifiers(amount);
        }

        /// <summary>
        /// Applies the omen modifiers first. Then, when the player has fission expertise and at
        /// least one Astrium, it spends one Astrium to add the expertise amount before the base
        /// modifier runs.
        /// </summary>
        protected override int GetAfterMinimizePurifyModifier(int amount, GameObject source)
        {
            amount = ReferenceSingleton<PurifyOmensHandler>.Instance.OnEnemiesReceivePurifyModifiers(amount);

            int fissionExpertiseAmount = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<UnitEffects>().IsFissionExpertiseGetAmount();
            if (fissionExpertiseAmount > 0)
            {
                PlayerEffects playerEffects = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>();
                if (playerEffects.IsPlayerAstriumGetAmount(false) > 0)
                {
                    playerEffects.IsPlayerAstriumDecreaseEffect(1);
                    amount += fissionExpertiseAmount;
                    unitEffects.IsFissionExpertiseActive();
                }
            }

            return base.GetAfterMinimizePurifyModifier(amount, source);
        }

        /// <summary>
        /// Zeroes corruption and redraws the gauge. A normal defeat goes through
        /// PurifiedMoreThanCorrupted, which sees zero corruption and calls EnemyDefeated. A minion
        /// falling with its boss calls EnemyDefeated directly, passing that flag to the sprite.
        /// </summary>
        public void InstantlyDefeatEnemy(bool minionDefeatedByBossDefeat = false)
        {
            currentCorruption = 0;
            UpdateCorruption(CorruptionPurifyModifierEnum.NONE);

            if (!minionDefeatedByBossDefeat)
                PurifiedMoreThanCorrupted();
            else
                EnemyDefeated(true);
        }

        /// <summary>
        /// The skull omen adjusts the amount before the base corrupt pipeline runs.
        /// </summary>
        public override int Corrupt(int amount, GameObject source, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            amount = ReferenceSingleton<MiscOmensHandler>.Instance.OnEnemyCorruptedDecimatorSkullModifier(amount);
            
            return base.Corrupt(amount, source, corruptionPurifyModifierEnum, playSFX);
        }

        protected override void OnCorruptionBlocked(int corruptionBlockedAmount, GameObject source)
        {
            if (ReferenceSingleton<BattleHandler>.Instance.IsSourcePlayerOrCompanions(source))
                ReferenceSingleton<HeveliusOmensHandler>.Instance.OnEnemyCorruptionBlocked(gameObject, corruptionBlockedAmount);
        }

        /// <summary>
        /// Infinite enemies ignore negative changes, and after defeat any positive change forces
        /// corruption back to 0. Otherwise a positive change also adds the same amount to
        /// over-corruption, capped at the maximum, unless the tutorial flag, the Ethereal Plume
        /// omen or a blocking effect prevents it. Example: maximum 5, over-corruption 3 and a
        /// corrupt of 4 give 5.
        /// </summary>
        protected override void ChangeCurrentCorruption(int amount, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum)
        {
            if (amount < 0 && infinityCorruption)
                return;

            if (amount > 0) // If corrupting and enemy is defeated, any corrupt amount should be ignored
            {
                if (enemyDefeated)
                {
                    currentCorruption = 0;
                    return;
                }
            }

            base.ChangeCurrentCorruption(amount, corruptionPurifyModifierEnum);

            // Over Corruption

            if (amount > 0 // Current corruption increases
                && !disableOverCorruptionForTutorial // Check if tutorial does not disable overcorruption
                && !ReferenceSingleton<SothisOmensHandler>.Instance.IsEtherealPlumeOmenActiveAndAfflictionCorruption(corruptionPurifyModifierEnum) // Check if EtherealPlume doesnt block corruption
                && !unitEffects.IsEffectActiveWithActivation(corruptedAnimalEffectsList.DontOvercorruptEffect, true, true)) // Check if there is a effect blocking overcorruption
            {
                Debug.Log("Change Current Corruption - Over Corruption Before Change " + currentOverCorruption);

                currentOverCorruption += amount;
                currentOverCorruption = Mathf.Min(currentOverCorruption, maxOverCorruption);
                Debug.Log("Change Current Corruption - Over Corruption After Change " + currentOverCorruption);
			}
        }

        /// <summary>
        /// A defeated enemy shows zero corruption on the gauge and skips the base update. Otherwise
        /// the base update runs before both values are pushed to the gauge.
        /// </summary>
        protected override void UpdateCorruption(CorruptionPurifyModifierEnum corruptionPurifyModifierEnum)
        {
            if (IsDefeated())
            {
                corruptedAnimalCorruptionGauge.UpdateCorruptionGauge(0, currentOverCorruption);
                return;
            }

            base.UpdateCorruption(corruptionPurifyModifierEnum);

            Debug.Log("UpdateCorruption - currentOverCorruption: " + currentOverCorruption);
            corruptedAnimalCorruptionGauge.UpdateCorruptionGauge(currentCorruption, currentOverCorruption);
        }

        protected override void CorruptedMoreThanPurified()
        {
            spriteControl.OnReceiveCorruption();
        }

        /// <summary>
        /// Corruption at zero or below ends in defeat; otherwise only the purify animation plays.
        /// </summary>
        protected override void PurifiedMoreThanCorrupted()
        {
            if (currentCorruption <= 0)
                EnemyDefeated(false);
            else
                spriteControl.OnReceivePurify();
        }

        /// <summary>
        /// Runs the defeat once; a repeat call only plays the purify animation. With the OmniSoul
        /// effect, the active effects are copied before the fatal-damage graphics are cleared, and
        /// the copy is handed over for the transformation. Otherwise the animal is removed from the
        /// active list, a corruption source marks the queue as purged, and the rite check runs.
        /// </summary>
        private void EnemyDefeated(bool minionDefeatedByBossDefeat)
        {
            if (enemyDefeated)
            {
                spriteControl.OnReceivePurify();
                return;
            }

            enemyDefeated = true;

            CorruptedAnimalSpriteControl corruptedAnimalSpriteControl = spriteControl as CorruptedAnimalSpriteControl;

            if (corruptedAnimalEffects.IsEffectActive(corruptedAnimalEffectsList.OmniSoulEffect, false, true))
            {
                List<EffectInstance> clonedList = corruptedAnimalEffects.activeEffectsList.Duplicate();
                corruptedAnimalSpriteControl.OnReceiveFatalDamage(minionDefeatedByBossDefeat); // Force to remove graphics before spawn
                corruptedAnimalEffectsList.OmniSoulEffect.OneAstreaDefeatedTurnIntoBall(gameObject, clonedList);
            }
            else
            {
                corruptedAnimalSpriteControl.OnReceiveFatalDamage(minionDefeatedByBossDefeat); // Force to remove graphics before spawn
                ActionsQueueState actionsQueueState = ReferenceSingleton<GameStateManager>.Instance.ActionsQueueState;

                if (corruptedAnimalData.CorruptionSource)
                    actionsQueueState.CorruptionSourcePurged = true;

                actionsQueueState.CurrentCorruptedAnimals.activeCorruptedAnimals.Remove(gameObject);

                ReferenceSingleton<AssetsReference>.Instance.IndigoRiteAction.IndigoRiteTriggerCheck();
            }
        }

        public void OnEndCorruptPlayerState()
        {

        }

        /// <summary>
        /// After the action queue finishes, an over-corrupted enemy has its over-corruption
        /// emptied, which also clears the gauge's latch.
        /// </summary>
        public void OnActionsOnQueueEnded()
        {
            if (corruptedAnimalCorruptionGauge.OverCorrupted)
                SetOverCorruptionToZero();
        }

        public void SetOverCorruptionToZero()
        {
            Debug.Log("SetOverCorruptionToZero - currentOverCorruption: " + currentOverCorruption);
            currentOverCorruption = 0;
            corruptedAnimalCorruptionGauge.UpdateCorruptionGauge(currentCorruption, currentOverCorruption);
        }

        public void OnToggleEnemyOneHP()
        {
            Initialize(corruptedAnimalData, false);
        }

        /// <summary>
        /// Either condition counts, so a latched enemy stays defeated even if its corruption value
        /// is above zero.
        /// </summary>
        public override bool IsDefeated()
        {
            return currentCorruption <= 0 || enemyDefeated;
        }

        /// <summary>
        /// Fraction of the over-corruption bar; for example, 2 of 5 gives 0.4.
        /// </summary>
        public float GetOverCorruptionPercentage()
        {
            return currentOverCorruption / maxOverCorruption;
        }
    }
}
