/*
 * Adds the player-only effect rules on top of UnitEffects. At battle setup it loads the current
 * character's starting effects, an optional starting prefab and joystick input. Astrium gains are
 * passed through an omen hook before they are stored. Each phase hook (before dice draw, start of
 * turn, end-of-turn decreases, end of turn, end of all turns, dice or rune cast, corruption) runs
 * a fixed sequence of effect checks. Most hooks add every result to a list, so every check runs
 * and the hook reports whether any of them activated. Shared state is the start-of-turn boost
 * counter, the Sands of Time extra chance and the Orion Astrarium found on the starting prefab.
 */
using System;
using System.Collections.Generic;
using Astrea.BattleActions;
using DebugEnumTools;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    public class PlayerEffects : UnitEffects
    {
        /// <summary>
        /// Holds the player-specific effect assets. Its SoulHeat is also reset at the start of each
        /// turn and at the end of battle.
        /// </summary>
        [Header("Player Effects List")]
        [SerializeField] private PlayerEffectsList playerEffectsList;

        /// <summary>
        /// The RunesPanel component is fetched from this reference's value on each use. It must be
        /// present whenever Reef Song toggles modifiers or RemoveActionValueModifierFromRunes runs.
        /// </summary>
        [Header("Runes Panel")]
        [SerializeField] private GameObjectReference runesPanelReference;

        /// <summary>
        /// Its transform is the parent for the character's starting prefab created in Initialize.
        /// </summary>
        [SerializeField] private GameObjectReference playerGameObjectReference;

        [Header("References")]
        [SerializeField] CurrentCorruptedAnimals currentCorruptedAnimals;

        /// <summary>
        /// Raised at the end of OnEndTurnEffects, after every end-of-turn check, whether or not any
        /// effect activated.
        /// </summary>
        [Header("Game Events")]
        [SerializeField] private VoidEvent OnEndPlayerTurn;

        #region Public Fields and Properties

        /// <summary>
        /// Counts the Player Boost stacks gained during the start-of-turn dice draw.
        /// IsPlayerBoostActiveRemoveIt keeps this many stacks and then zeroes the counter.
        /// Initialize and EndOfBattleInitialize also reset it to zero.
        /// </summary>
        public int BoostGainedDuringStartOfTurnDiceDrawing;
        public bool ForceCriticalAttempt;
        /// <summary>
        /// Extra amount added to Sands of Time stacks on the next CheckSandsOfTime. It is zeroed
        /// only when that check actually runs.
        /// </summary>
        int sandsOfTimeExtraChance;
        /// <summary>
        /// Assigned only when the starting prefab carries an OrionAstrarium. Otherwise it keeps its
        /// previous value, which is null if none was ever found, so readers of the property must
        /// handle null.
        /// </summary>
        OrionAstrarium orionAstrarium;

        public PlayerEffectsList PlayerEffectsList => playerEffectsList;
        public GameObjectReference RunesPanelReference => runesPanelReference;
        public int SandsOfTimeExtraChance => sandsOfTimeExtraChance;
        public OrionAstrarium OrionAstrarium => orionAstrarium;

        #endregion

        #region Initialization
        public void Initialize()
        {
            // Stale effects are cleared first so the starting effects below are not stacked onto
            // leftovers from an earlier battle.
            if (activeEffectsList.Count > 0)
            {
                Debug.Log(
                    "-----------------PLAYER EFFECTS Initialize: activeEffectsList.Count > 0 when it shouldnt, cleaning it-----------------------");
                activeEffectsList.Clear();
            }

            // Starting effects go through the overridden AddEffect, so starting Astrium is also
            // scaled by the omen hook.
            AddStartingEffects();

            BoostGainedDuringStartOfTurnDiceDrawing = 0;

            // The prefab is created as a child of the player object. A character with the prefab
            // disabled creates nothing and leaves orionAstrarium untouched.
            if(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.EnableStartingPrefab){
                GameObject startingPrefab = Instantiate(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.StartingPrefab, 
                    playerGameObjectReference.value.transform);
                if(startingPrefab.GetComponent<OrionAstrarium>() != null){
                    orionAstrarium = startingPrefab.GetComponent<OrionAstrarium>();
                }
            }

            // Passes null when the character has detail joystick input disabled, so the input
            // component receives the character's setting or nothing.
            unitEffectsJoystickInput.InitializeUnitDetailJoystickInput(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.EnableUnitDetailJoystickInput
                 ? ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.UnitDetailJoystickInput : null);
        }

        /// <summary>
        /// Only Astrium gains are changed, and only while the Gravitational Reagent omen delegate
        /// is set. Its return value replaces the requested amount before the base class stores the
        /// effect. All other effects pass straight through.
        /// </summary>
        public override void AddEffect(Effect effect, int effectAmount, bool effectFeedback = true, bool callEffectsCallbacks = true, GameObject source = null, bool gainingEffectVFXAndSFX = true, int renderLayer = -1, bool ignoreNegatableByEffectEnum = false)
        {
            if(effect == playerEffectsList.AstriumEffect && ReferenceSingleton<OrionOmensHandler>.Instance.GravitationalReagentOmenAction != null){
                effectAmount = ReferenceSingleton<OrionOmensHandler>.Instance.GravitationalReagentOmenAction.Invoke(effectAmount);
            }

            base.AddEffect(effect, effectAmount, effectFeedback, callEffectsCallbacks, source, gainingEffectVFXAndSFX, renderLayer, ignoreNegatableByEffectEnum);
        }

        public void EndOfBattleInitialize()
        {
            // End-of-battle remove callbacks must fire while the effects are still in the list.
            // The removal right after skips callbacks so they do not fire a second time.
            ActivateOnRemoveEffectEndOfBattleCallback();
            RemoveAllEffectWithoutCallbacks();
            if (activeEffectsList.Count > 0)
            {
                Debug.Log(
                    "-----------------PLAYER EFFECTS EndOfBattleInitialize: activeEffectsList.Count > 0 when it shouldnt, cleaning it-----------------------");
                activeEffectsList.Clear();
            }

            // Soul heat is reset with both flags false, unlike the start-of-turn reset, which
            // passes true.
            playerEffectsList.SoulHeat.ResetSoulHeat(false, false);
            BoostGainedDuringStartOfTurnDiceDrawing = 0;
            // Starting effects are re-added three frames later, not immediately. Until then the
            // active list is empty.
            InvokeAlternatives.InvokeAfterMultipleFrames(this, 3, () => 
            {
                AddStartingEffects();
            });
        }

        /// <summary>
        /// Adds each of the character's starting effects in array order, with no feedback and no
        /// gain VFX/SFX but with callbacks. A duplicate entry results in two separate AddEffect
        /// calls.
        /// </summary>
        void AddStartingEffects()
        {
            for(int i = 0; i < ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.StartingEffects.Length; i++)
            {
                StartingEffect startingEffect = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.StartingEffects[i];
                AddEffect(startingEffect.Effect, startingEffect.EffectAmount, false, true, null, false);
            }
        }

        #endregion

        #region Effects
        /// <summary>
        /// Only acts when Light Shield stacks exist; with none it returns false and does not touch
        /// Fortify. A Fortify stack is spent first and blocks the removal entirely, returning
        /// false. Next, the Glowing Reactor omen halves the shield instead of removing it and
        /// returns true. Otherwise the base removal decides.
        /// </summary>
        public override bool RemoveLightShield()
        {
            bool onRemoveLightShieldActivated = false;

            int lightShieldAmount = IsEffectActiveGetAmount(effectsList.LightShieldEffect, false);
            if (lightShieldAmount > 0)
            {
                if (IsEffectActiveAndDecreaseEffect(effectsList.FortifyEffect, 1))
                {
                    return false;
                }

                if (ReferenceSingleton<HeveliusOmensHandler>.Instance.IsGlowingReactorOmenActive())
                {
                    // Rounds the removed half up. Five stacks lose three and keep two; one stack
                    // loses one and is gone.
                    DecreaseEffect(effectsList.LightShieldEffect, Mathf.CeilToInt(lightShieldAmount / 2f));
                    return true;
                }

                onRemoveLightShieldActivated = base.RemoveLightShield();
            }

            return onRemoveLightShieldActivated;
        }
        public override bool OnBeforeBeforeDrawDicePhaseEffect()
        {
            // Both checks run even if the first activates. The result is true if either Ruin or
            // Nefarious Pulse activated.
            List<bool> activationEffects = new List<bool>();

            activationEffects.Add(
                IsEffectActiveWithActivation(effectsList.RuinEffect, false));

            activationEffects.Add(
                IsEffectActiveWithActivation(effectsList.NefariousPulseEffect, false));

            return activationEffects.Contains(true);
        }

        //Start of Turn Effects
        public override bool OnStartTurnEffects()
        {
            // Every check below is evaluated and added, with no short-circuiting, so each effect
            // gets its turn even after an earlier one activated.
            List<bool> activationEffects = new List<bool>();

            activationEffects.Add(
                base.OnStartTurnEffects());

            activationEffects.Add(
                IsEffectActiveWithActivation(playerEffectsList.SilencedEffect, false));

            activationEffects.Add(
                IsEffectActiveWithActivation(playerEffectsList.ParalyzeEffect, true));

            // Player Boost is only checked for presence with feedback here. It is not consumed at
            // start of turn.
            activationEffects.Add(
                IsEffectActive(playerEffectsList.PlayerBoostEffect, true));

            activationEffects.Add(
                IsEffectActiveWithActivation(playerEffectsList.FrenzyNextTurnEffect, false, false));

            activationEffects.Add(
                IsEffectActiveWithActivation(playerEffectsList.HurricaneNextTurnEffect, false));

            // This reset sits between the Hurricane and Bloody Solstice checks. Its return value
            // is not part of the activation result.
            playerEffectsList.SoulHeat.ResetSoulHeat(true);

            activationEffects.Add(
                IsEffectActiveWithActivation(playerEffectsList.BloodySolsticeNextTurnEffect, false));

            activationEffects.Add(
                IsEffectActiveWithActivation(playerEffectsList.ConcentrationEffect, true));

            // Flammable Chakram loses half its stacks at every start of turn.
            activationEffects.Add(
                IsEffectActiveAndDecreaseEffectByHalf(playerEffectsList.FlammableChakramEffect, true));

            // Soul Stigma is not halved on the first battle turn; halving starts once the turn
            // counter passes 1.
            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentBattle.BattleTurnCounter > 1)
            {
                activationEffects.Add(
                    IsEffectActiveAndDecreaseEffectByHalf(playerEffectsList.SoulStigmaEffect, true));
            }

            // A corrupted animal with a silencing aura counts as an activation for the turn, just
            // like the effect checks above.
            activationEffects.Add(
                currentCorruptedAnimals.IsCorruptedAnimalWithSilencingAuraWithActivation()
            );

            return activationEffects.Contains(true);
        }

        //Post Start of Turn Effects
        public override bool OnEndTurnDecreaseEffects()
        {
            // The base decreases run first. Then each timed player effect below loses one stack,
            // except Immobilized, which is removed whole. All of them run regardless of earlier
            // results.
            List<bool> activationEffects = new List<bool>();

            activationEffects.Add(
                base.OnEndTurnDecreaseEffects());

            activationEffects.Add(
                IsEffectActiveAndDecreaseEffect(playerEffectsList.SilencedEffect, 1));

            activationEffects.Add(
                IsEffectActiveAndDecreaseEffect(effectsList.DisorientedEffect, 1));

            activationEffects.Add(
                IsEffectActiveRemoveEffect(playerEffectsList.Immobilized));

            activationEffects.Add(
                IsEffectActiveAndDecreaseEffect(playerEffectsList.ReefSongEffect, 1));

            activationEffects.Add(
                IsEffectActiveAndDecreaseEffect(playerEffectsList.IridescentLightEffect, 1));

            activationEffects.Add(
                IsEffectActiveAndDecreaseEffect(playerEffectsList.VowReinforcementEffect, 1));

            activationEffects.Add(
                IsEffectActiveAndDecreaseEffect(playerEffectsList.ShootingStarEnhanceEffect, 1));

            return activationEffects.Contains(true);
        }
        public override bool OnEndTurnEffects()
        {
            // Shadow Mantle is removed unconditionally before anything else. Its removal is not
            // counted as an activation.
            List<bool> activationEffects = new List<bool>();

            //Postcast
            RemoveEffect(effectsList.ShadowMantleEffect);

            activationEffects.Add(
                IsEffectActiveWithActivation(effectsList.UnholyMistEffect, true));

            // The base end-of-turn effects run after Unholy Mist but before the player-only
            // checks.
            activationEffects.Add(
                base.OnEndTurnEffects());

            activationEffects.Add(
                IsEffectActiveWithActivation(playerEffectsList.InspiredEffect, false));

            activationEffects.Add(
                IsEffectActiveWithActivation(playerEffectsList.ForcefulStreamEffect, true));

            activationEffects.Add(
                IsEffectActiveWithActivation(playerEffectsList.SunkenCurseEffect, true));

            // Decrease Empower is removed without feedback; Frenzy Active below is removed with
            // the default arguments.
            activationEffects.Add(
                IsEffectActiveRemoveEffect(playerEffectsList.DecreaseEmpowerEffect, false));

            activationEffects.Add(
                IsEffectActiveRemoveEffect(playerEffectsList.FrenzyActiveEffect));

            activationEffects.Add(
                IsEffectActiveWithActivation(playerEffectsList.ChargingAntennasEffect, false));

            OnEndPlayerTurn.Raise();

            return activationEffects.Contains(true);
        }

        /// <summary>
        /// Bloody Solstice activation is deferred one frame, so the base corrupt-state handling
        /// below runs before it.
        /// </summary>
        public override void OnStartCorruptPlayerState()
        {
            InvokeAlternatives.InvokeAfterFrame(this, ()=> 
            { 
                IsEffectActiveWithActivation(playerEffectsList.BloodySolsticeActiveEffect, false, false);
            } );
            base.OnStartCorruptPlayerState();
        }

        /// <summary>
        /// Runs the base end-of-all-turns first, then the player effects. None of these results is
        /// collected or returned.
        /// </summary>
        public override void OnEndOfAllTurns()
        {
            base.OnEndOfAllTurns();

            IsEffectActiveRemoveEffect(
                playerEffectsList.IndigoSoulEffect, true);

            // Negative Field is decreased by one directly, without first checking whether it is
            // active.
            DecreaseEffect(playerEffectsList.NegativeFieldEffect, 1);

            IsEffectActiveRemoveEffect(playerEffectsList.HurricaneActiveEffect);

            IsEffectActiveWithActivation(playerEffectsList.GlimmeringBreezeEffect, false);
        }
        /// <summary>
        /// Favorable Winds and Moonlight receive the cast dice. The anomaly checks only test and
        /// activate, without feedback. The base handling runs last.
        /// </summary>
        public override void OnSpecificDiceCasted(Dice dice)
        {
            ActivateDiceSpecificEffects(playerEffectsList.FavorableWindsEffect, dice);

            ActivateDiceSpecificEffects(playerEffectsList.MoonlightEffect, dice);

            IsEffectActiveWithActivation(playerEffectsList.AnomalyLevelNineEffect, false, false);

            IsEffectActiveWithActivation(playerEffectsList.AnomalyLevelTenEffect, false, false);

            IsEffectActiveWithActivation(playerEffectsList.AnomalyLevelElevenEffect, false, false);
            
            base.OnSpecificDiceCasted(dice);
        }

        /// <summary>
        /// Unlike the dice hook, this does not call the base implementation. Apex Instinct
        /// activates with feedback and the anomaly effects without.
        /// </summary>
        public override void OnRuneCasted(RuneInstance runeInstance)
        {
            IsEffectActiveWithActivation(playerEffectsList.ApexInstinctEffect, true);

            IsEffectActiveWithActivation(playerEffectsList.AnomalyLevelNineEffect, false, false);

            IsEffectActiveWithActivation(playerEffectsList.AnomalyLevelTenEffect, false, false);

            IsEffectActiveWithActivation(playerEffectsList.AnomalyLevelElevenEffect, false, false);
        }

        public override void OnCorruptEffects(GameObject source, int corruptAmount)
        {
            // The base corruption handling runs first. The Divine Prism omen is then told only
            // about positive amounts, so zero or negative corruption skips it.
            base.OnCorruptEffects(source, corruptAmount);
            if(corruptAmount > 0)
            {
                ReferenceSingleton<MiscOmensHandler>.Instance.OnPlayerOrSentinelsCorruptedDivinePrismAction(corruptAmount);
            }

            // Thorn Hevelius Link needs a corruption source, so it is skipped when the source is
            // null.
            if(source != null)
            {
                IsEffectActiveWithActivationWithSource(playerEffectsList.ThornHeveliusLinkEffect, source, false);
            }
        }

        /// <summary>
        /// Must be called before the current corruption value is updated for a purification. It
        /// only delegates to the corrupted animals' deepness presence check.
        /// </summary>
        public void OnPurifyEffectsBeforeCurrentCorruptionUpdate()
        {
            currentCorruptedAnimals.IsAnyWithEnemyDeepnessPresenceWithActivation();
        }

        public void OnEndOfBattleEffects()
        {
            IsEffectActiveRemoveEffect(playerEffectsList.HurricaneActiveEffect);
        }
        #endregion

        #region UnitSpecificActions
        public bool IsPlayerBoostActive(bool activateFeedback)
        {
            return IsEffectActive(playerEffectsList.PlayerBoostEffect, activateFeedback);
        }

        /// <summary>
        /// Purification is done by the Player Boost effect itself, with this object as the owner.
        /// The effect decides whether the boost is also removed.
        /// </summary>
        public void ActivatePlayerBoostPurification(int diceDiscardedAmount, bool removeBoost)
        {
            playerEffectsList.PlayerBoostEffect.ActivatePlayerBoostPurification(diceDiscardedAmount, gameObject, removeBoost);
        }

        /// <summary>
        /// Strips the Player Boost except for the stacks gained during this turn's start-of-turn
        /// draw. For example, with 5 stacks and 2 gained, 3 are removed and 2 remain. If the gain
        /// is equal to or larger than the total, nothing is removed. With nothing gained, the whole
        /// effect is removed.
        /// </summary>
        public void IsPlayerBoostActiveRemoveIt()
        {
            if(BoostGainedDuringStartOfTurnDiceDrawing > 0)
            {
                int boostAmount = IsEffectActiveGetAmount(playerEffectsList.PlayerBoostEffect) - BoostGainedDuringStartOfTurnDiceDrawing;
                if (boostAmount > 0)
                {
                    IsEffectActiveAndDecreaseEffect(playerEffectsList.PlayerBoostEffect, boostAmount);
                }
                // The counter is zeroed even when no stacks were removed, so the next call removes
                // the boost completely.
                BoostGainedDuringStartOfTurnDiceDrawing = 0;
            }
            else
            {
                IsEffectActiveRemoveEffect(playerEffectsList.PlayerBoostEffect);
            }

        }

        public bool IsPlayerLinkBoostActive(bool activateFeedback)
        {
            return IsEffectActive(playerEffectsList.BoostHeveliusLinkEffect, activateFeedback);
        }

        public bool IsPlayerSilenced()
        {
            return IsEffectActive(playerEffectsList.SilencedEffect, false);
        }

        public bool IsPlayerStunnedEffect(bool activateFeedback)
        {
            // Passes false for the third argument, which the Frenzy and Hurricane checks also do
            // but plain presence checks omit.
            return IsEffectActive(playerEffectsList.StunnedEffect, activateFeedback, false);
        }

        public bool IsPlayerStunnedEffectDecreaseEffect()
        {
            return IsEffectActiveAndDecreaseEffect(playerEffectsList.StunnedEffect, 1);
        }

        public int IsPlayerDazedGetAmount()
        {
            return IsEffectActiveGetAmount(playerEffectsList.DazedEffect);
        }

        public void IsPlayerDazedDecreaseEffect(int amount)
        {
            IsEffectActiveAndDecreaseEffect(playerEffectsList.DazedEffect, amount);
        }

        public int IsPlayerSuperpositionedEffectGetAmount()
        {
            return IsEffectActiveGetAmount(playerEffectsList.SuperpositionedEffect);
        }

        public void IsPlayerSuperpositionedEffectDecreaseEffect(int amount)
        {
            IsEffectActiveAndDecreaseEffect(playerEffectsList.SuperpositionedEffect, amount);
        }

        public int IsPlayerCorruptedConvertGetAmount()
        {
            return IsEffectActiveGetAmount(playerEffectsList.CorruptedConvertEffect);
        }

        public void IsPlayerCorruptedConvertDecreaseEffect(int amount)
        {
            IsEffectActiveAndDecreaseEffect(playerEffectsList.CorruptedConvertEffect, amount);
        }

            public int IsPlayerCorruptedKnowledgeGetAmount()
            {
                return IsEffectActiveGetAmount(playerEffectsList.CorruptedKnowledgeEffect);
            }

            public void IsPlayerCorruptedKnowledgeDecreaseEffect(int amount)
            {
                IsEffectActiveAndDecreaseEffect(playerEffectsList.CorruptedKnowledgeEffect, amount);
            }


        public bool IsPlayerImmobilized(bool feedback = true)
        {
            return IsEffectActive(playerEffectsList.Immobilized, feedback);
        }

        /// <summary>
        /// Spends one Indigo Soul stack and plays its second VFX and activation SFX only when a
        /// stack was actually spent. Otherwise it returns false with no feedback.
        /// </summary>
        public bool IsPlayerIndigoSoul()
        {
            if(IsEffectActiveAndDecreaseEffect(playerEffectsList.IndigoSoulEffect, 1))
            {
                playerEffectsList.IndigoSoulEffect.SpawnEffectSecondVFX(gameObject);
                playerEffectsList.IndigoSoulEffect.PlayEffectActivationSFX();
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Unlike IsPlayerIndigoSoul, this checks presence without feedback and spends nothing.
        /// </summary>
        public bool IsPlayerIndigoSoulWithoutDecrease()
        {
            return IsEffectActive(playerEffectsList.IndigoSoulEffect, false);
        }

        public bool IsPlayerFrenzy()
        {
            return IsEffectActive(playerEffectsList.FrenzyActiveEffect, false);
        }

        /// <summary>
        /// Rolling Stars acts only with stacks present. It gets both the number of rerolled dice
        /// and its own stack count.
        /// </summary>
        public void OnRerollEffects(int diceRerolledAmount)
        {
            int rollingStarsAmount = IsEffectActiveGetAmount(playerEffectsList.RollingStarsEffect, false);
            if (rollingStarsAmount > 0)
            {
                playerEffectsList.RollingStarsEffect.ActivateAction(gameObject, diceRerolledAmount, rollingStarsAmount);
            }
        }

        public int IsPlayerResearchGetAmount(bool activateFeedback = false)
        {
            return IsEffectActiveGetAmount(playerEffectsList.ResearchEffect, activateFeedback);
        }

        public int IsPlayerBrillianceGetAmount(bool activateFeedback)
        {
            return IsEffectActiveGetAmount(playerEffectsList.BrillianceEffect, activateFeedback);
        }

        /// <summary>
        /// Activating Iridescent Light yields the effect's purify percentage. Without an activation
        /// it returns 0, so callers can use the result directly as a percentage.
        /// </summary>
        public int IsPlayerIridescentLightActivateItGetPurifyPercentageAmount()
        {
            if(IsEffectActiveWithActivation(playerEffectsList.IridescentLightEffect, true))
            {
                return playerEffectsList.IridescentLightEffect.PurifyPercentage;
            }
            else
            {
                return 0;
            }
        }

        public bool IsPlayerIridescentLightActivateIt()
        {
            return IsEffectActiveWithActivation(playerEffectsList.IridescentLightEffect, true);
        }

        /// <summary>
        /// Reads the Critical effect's flag only. It does not check whether Critical is active.
        /// </summary>
        public bool IsPlayerCriticalIridescentLightAndCorruptComesFromConfuse()
        {
            return playerEffectsList.CriticalEffect.CriticalIridescentLight;
        }

        public bool IsPlayerDoubtDispellerDecreaseEffect()
        {
            return IsEffectActiveAndDecreaseEffect(playerEffectsList.DoubtDispellerEffect, 1);
        }

        /// <summary>
        /// Returns the purify amount unchanged when there are no Critical stacks. Otherwise the
        /// Critical effect computes the new amount from its stack count, the base amount, this
        /// object and the given flags.
        /// </summary>
        public int IsPlayerCriticalCheckCritical(int purifyAmount, bool fierceSquall = false, bool sentPur = false, GameObject source = null)
        {
            int criticalAmount = IsEffectActiveGetAmount(playerEffectsList.CriticalEffect, false);
            return criticalAmount > 0 ? 
                playerEffectsList.CriticalEffect.GetPurifyAmount(criticalAmount, purifyAmount, this, fierceSquall, sentPur, source) : purifyAmount;
        }

        public CriticalEffect IsPlayerCriticalGetCriticalEffect()
        {
            // Returns the Critical effect asset only while it is active, otherwise null.
            return IsEffectActive(playerEffectsList.CriticalEffect, false, true) ? playerEffectsList.CriticalEffect : null;
        }

        public bool IsPlayerHurricane()
        {
            return IsEffectActive(playerEffectsList.HurricaneActiveEffect, true, false);
        }

        public bool IsPlayerFierceSquall(bool activateFeedback)
        {
            return IsEffectActive(playerEffectsList.FierceSquallEffect, activateFeedback, false);
        }

        public bool IsPlayerEolicDivinationAndDecreaseIt()
        {
            return IsEffectActiveAndDecreaseEffect(playerEffectsList.EolicDivinationEffect, 1);
        }

        public void IsPlayerSkyPiercerActivateIt()
        {
            IsEffectActiveWithActivation(playerEffectsList.SkyPiercerEffect, false);
        }

        /// <summary>
        /// Variables are reset before the amount is computed. The amount is the stack count plus
        /// the extra chance; for example, 0 stacks and an extra chance of 2 gives 2 and runs the
        /// check. Hourglass Mastery alone also runs it, with amount 0. The extra chance is consumed
        /// only when the check runs; otherwise it waits for the next call.
        /// </summary>
        public void CheckSandsOfTime()
        {
            ResetVariablesBeforeCheckSandsOfTime();
            int sandsOfTimeAmount = IsEffectActiveGetAmount(playerEffectsList.SandsOfTimeEffect, false)
                + sandsOfTimeExtraChance;
            if(sandsOfTimeAmount > 0
                || IsEffectActive(playerEffectsList.SandsOfTimeEffect.HourglassMasteryEffect, false))
            {
                playerEffectsList.SandsOfTimeEffect.CheckSandsOfTime(sandsOfTimeAmount, this);
                sandsOfTimeExtraChance = 0;
            }
        }

        public void ResetVariablesBeforeCheckSandsOfTime()
        {
            playerEffectsList.SandsOfTimeEffect.ResetVariablesBeforeCheckSandsOfTime();
        }

        public bool IsSandsOfTimeTriggeredTriggerIt(DiceInstance diceInstance)
        {
            return playerEffectsList.SandsOfTimeEffect.IsSandsOfTimeTriggeredTriggerIt(diceInstance, this);
        }

        /// <summary>
        /// Overwrites any extra chance not yet used rather than adding to it.
        /// </summary>
        public void SetSandsOfTimeExtraChance(int amount)
        {
            sandsOfTimeExtraChance = amount;
        }

        public void IsPlayerChantingActiveRemove()
        {
            IsEffectActiveRemoveEffect(playerEffectsList.ChantingEffect, true);
        }

        public int IsPlayerFireBreathGetAmount()
        {
            // Fire Breath counts only once soul heat has reached its activation minimum. Below
            // that it reports 0 even with stacks present.
            if (playerEffectsList.FireBreathEffect.IsSoulHeatOnMinimunToActivate() == true)
            {
                return IsEffectActiveGetAmount(playerEffectsList.FireBreathEffect, false);
            }
            else
            {
                return 0;
            }
        }

        public bool IsPlayerBloodySolstice()
        {
            return IsEffectActive(playerEffectsList.BloodySolsticeActiveEffect, false);
        }

        public bool IsHourglassMirageTurnActive()
        {
            // This activates Hourglass Mirage with feedback, so it is not a side-effect-free
            // query.
            return IsEffectActiveWithActivation(playerEffectsList.HourglassMirageEffect, true);
        }

        public void IsFlammableChakramActiveApplyRelief(GameObject target)
        {
            int flammableChakramAmount = IsEffectActiveGetAmount(playerEffectsList.FlammableChakramEffect, false);
            if (flammableChakramAmount > 0)
            {
                // Relief is applied to the given target, scaled by the current Flammable Chakram
                // stack count.
                playerEffectsList.FlammableChakramEffect.ApplyRelief(target, flammableChakramAmount);
            }
        }

        public bool IsFlammableChakramActive()
        {
            return IsEffectActive(playerEffectsList.FlammableChakramEffect, false);
        }

        public bool IsSoulStigmaEffectActiveWithActivation()
        {
            return IsEffectActiveWithActivation(playerEffectsList.SoulStigmaEffect, false);
        }

        public bool IsDistortionHieroglyphActive(bool activateFeedback)
        {
            return IsEffectActive(playerEffectsList.DistortionHieroglyph, activateFeedback);
        }

        public bool IsDistortionHieroglyphActiveAndDecreaseEffect()
        {
            return IsEffectActiveAndDecreaseEffect(playerEffectsList.DistortionHieroglyph, 1);
        }

        public bool IsInnerWarmthActive()
        {
            return IsEffectActive(playerEffectsList.InnerWarmthEffect, true);
        }

        public void IsInnerWarmthActiveDecreaseIt()
        {
            // Inner Warmth is not spent on the first battle turn; from turn 2 each call removes
            // one stack.
            if(ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentBattle.BattleTurnCounter > 1)
            {
                IsEffectActiveAndDecreaseEffect(playerEffectsList.InnerWarmthEffect, 1);
            }
        }

        public int IsPlayerAstriumGetAmount(bool activateFeedback = false)
        {
            return IsEffectActiveGetAmount(playerEffectsList.AstriumEffect, activateFeedback);
        }


        public void IsPlayerAstriumDecreaseEffect(int astriumCost)
        {
            IsEffectActiveAndDecreaseEffect(playerEffectsList.AstriumEffect, astriumCost);
        }

        public void IsPlayerAstriumRemoveEffect()
        {
            IsEffectActiveRemoveEffect(playerEffectsList.AstriumEffect);
        }

        #endregion

        #region Action Value Modifier
        public override void ToggleActionValueModifier(ActionValueModifier actionValueModifier)
        {
            Debug.Log($"====TOGGLE ACTION VALUE MODIFIER: {actionValueModifier.BattleActionInteractionEnum} {actionValueModifier.ActionValueModifierAmount} ====");
            // The modifier always goes to the player's dice hand. Runes receive one only through
            // the Reef Song branch below.
            ReferenceSingleton<PlayerDiceHandHolder>.Instance.TogglePlayerActionValueModifier(actionValueModifier);

            //Skill Tweak - Reef Song & Purification Power
            if (IsEffectActive(playerEffectsList.ReefSongEffect, false))
            {
                // Runes get a copy raised by Reef Song's purification increase, while the dice
                // keep the original. For example, a modifier of 2 with an increase of 1 reaches
                // runes as 3.
                ActionValueModifier reefSongActionValueModifier = new ActionValueModifier(
                    actionValueModifier.ActionValueModifierAmount + playerEffectsList.ReefSongEffect.IncreaseVirtuesPurificationAmount,
                    actionValueModifier.BattleActionInteractionEnum
                );
                
                playerEffectsList.ReefSongEffect.ToggleActionValueModifierOnRunes(reefSongActionValueModifier,
                    runesPanelReference.value.GetComponent<RunesPanel>());
            }
        }

        public override void UpdateActionValueModifier()
        {
            ReferenceSingleton<PlayerDiceHandHolder>.Instance.UpdateActionValueModifier();
        }

        /// <summary>
        /// Schedules, one frame later on the CoroutineHandler instance, a zero-amount modifier for
        /// the given interaction type to the runes panel.
        /// </summary>
        public void RemoveActionValueModifierFromRunes(BattleActionInteractionEnum battleActionInteractionEnum)
        {
            InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
            {
                runesPanelReference.value.GetComponent<RunesPanel>()
               .ToggleActionValueModifierCellarius(new ActionValueModifier(0, battleActionInteractionEnum));
            });
            
        }
        #endregion
        /// <summary>
        /// Activates the Empower Hevelius Link effect without feedback. Nothing reports whether it
        /// activated.
        /// </summary>
        public void UpdateLinkEmpower()
        {
            IsEffectActiveWithActivation(playerEffectsList.EmpowerHeveliusLinkEffect, false, false);
        }
    }
}
