/*
 * Keeps a companion's status effects in step with its data and the battle's turn phases, on top of
 * UnitEffects. Initialize and EndOfBattleInitializeAliveCompanion clear the effects, re-add the
 * configured ones a frame later and unmute link feedback a frame after that, so the effects are
 * only re-added after these methods return. SavePreviousEffects snapshots effects when a companion
 * breaks; the next Initialize restores the part the base effects don't cover if
 * SetNextTimeRepairedRestorePreviousEffects was set, and discards the snapshot either way. Phase
 * overrides report whether any effect acted, and link helpers supply the extra corruption
 * CompanionCorruptionStats.Corrupt adds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using NaughtyAttributes;
using GalreNia;

namespace Astrea
{
    public class CompanionEffects : UnitEffects
	{
		#region Variables

		[Header("Companion Components")]
		[SerializeField] public bool companionForBattle = false;

		[SerializeField, ShowIf("companionForBattle")] private CompanionEffectsList companionEffectsList;
		[SerializeField, ShowIf("companionForBattle")] private CompanionAbility companionAbility;

		/// <summary>
		/// Set when the companion is recycled; CompanionCorruptionStats reads it to skip the break
		/// callbacks.
		/// </summary>
		private bool justRecycled;
		/// <summary>
		/// When true, the next Initialize re-adds the snapshot in previousEffects; it is cleared
		/// together with the snapshot.
		/// </summary>
		private bool nextTimeRepairedRestorePreviousEffects = false;

		/// <summary>
		/// Boost state of the companion ability at the last SavePreviousEffects.
		/// </summary>
		[ShowNonSerializedField] private bool wasBoosted = false; 

        #endregion

        #region Properties

        public CompanionEffectsList CompanionEffectsList => companionEffectsList;

		public bool JustRecycled => justRecycled;

		public void SetJustRecycled(bool value)
        {
			justRecycled = value;
        }

		public void SetNextTimeRepairedRestorePreviousEffects(bool value)
        {
			nextTimeRepairedRestorePreviousEffects = value;
        }

		public bool WasBoosted => wasBoosted;

		public void SetWasBoosted(bool value)
        {
			wasBoosted = value;
        }

		/// <summary>
		/// Clears the whole snapshot state. Initialize calls this whether or not the snapshot was
		/// restored, so a snapshot survives only until the next Initialize.
		/// </summary>
		public void ResetPreviousEffectsVariables()
        {
			wasBoosted = false;
			previousEffects.Clear();
			nextTimeRepairedRestorePreviousEffects = false;
        }

        #endregion

        #region API

        public void Initialize(RuntimeCompanion runtimeCompanion, bool effectFeedback, bool isPreviewCompanion = false)
        {
			// Battle companions are cleared with callbacks and lose the recycled flag; other
			// companions are cleared silently.
			if (companionForBattle)
            {
				SetJustRecycled(false);
				RemoveAllEffectsWithCallbacks();
			}

            else
            {
				RemoveAllEffectWithoutCallbacks();
			}

			// Leftover entries after removal are force-cleared, so the re-add below starts from an
			// empty list.
			if (activeEffectsList.Count > 0)
			{
				Debug.Log("-----------------COMPANION EFFECTS Initialize: activeEffectsList.Count > 0 when it shouldnt, cleaning it-----------------------");
				activeEffectsList.Clear();
			}

            // Link feedback is muted while effects are re-added unless effectFeedback is
            // requested; the nested frame below unmutes it.
            ToggleLinksNoFeedback(!effectFeedback);

			InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
            {
                #region Normal Effect

                bool isAddEffectFeedback = false;

				// Add feedback is shown only for a battle companion that asked for it.
				if (companionForBattle && effectFeedback)
				{
					isAddEffectFeedback = true;
				}

				// Preview companions pass 10 as the position index; all others pass -1.
				int aliveCompanionPositionIndex = -1;
				if (isPreviewCompanion)
				{
					aliveCompanionPositionIndex = 10;
				}

				List<StartingEffect> effects = runtimeCompanion.GetCombinedEffects();
				for (int i = 0; i < effects.Count; i++)
                {
					var effect = effects[i];
					AddEffect(effect.Effect, effect.EffectAmount, isAddEffectFeedback, companionForBattle, null, true, aliveCompanionPositionIndex);
                }

				#endregion

				#region Previous effects

				if (companionForBattle && nextTimeRepairedRestorePreviousEffects)
                {
					#region Removing current effects from previous effects

					// Subtracts each base effect from the matching snapshot entry so only the
					// surplus is re-added: snapshot Boost 5 with base Boost 2 leaves Boost 3,
					// while a base amount equal or larger drops the entry. The backward inner loop
					// keeps RemoveAt from skipping entries.
					for (int i = 0; i < effects.Count; i++)
                    {
						var effect = effects[i];

						for (int j = previousEffects.Count - 1; j >= 0; j--)
                        {
							if (effect.Effect == previousEffects[j].Effect)
                            {
								if (effect.EffectAmount < previousEffects[j].EffectAmount)
                                {
									previousEffects[j].IncreaseEffectAmount(-effect.EffectAmount);
                                }

                                else
                                {
									previousEffects.RemoveAt(j);
                                }
							}
                        }
                    }

					#endregion

					for (int i = 0; i < previousEffects.Count; i++)
					{
						AddEffect(previousEffects[i].Effect, previousEffects[i].EffectAmount, isAddEffectFeedback, companionForBattle, null, true, aliveCompanionPositionIndex);
					}
                }

				// Runs even when nothing was restored, so an unused snapshot is discarded here.
				ResetPreviousEffectsVariables();

				#endregion

				// Unmutes link feedback a further frame later, after the adds above.
				InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
                {
					ToggleLinksNoFeedback(false);
                });
            });
        }

		/// <summary>
		/// Same frame-deferred sequence as Initialize, for an alive companion after battle: removal
		/// always uses callbacks, adds show no feedback, the supplied list is used, and the
		/// snapshot is never restored.
		/// </summary>
		public void EndOfBattleInitializeAliveCompanion(List<StartingEffect> startingEffects)
        {
			ResetPreviousEffectsVariables();
			SetJustRecycled(false);

			ToggleLinksNoFeedback(true);

			RemoveAllEffectsWithCallbacks();

			if (activeEffectsList.Count > 0)
			{
				Debug.Log("-----------------COMPANION EFFECTS EndOfBattleInitializeAliveCompanion: activeEffectsList.Count > 0 when it shouldnt, cleaning it-----------------------");
				activeEffectsList.Clear();
			}

			InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
			{
				for (int i = 0; i < startingEffects.Count; i++)
				{
					var effect = startingEffects[i];
					AddEffect(effect.Effect, effect.EffectAmount, false, true, null, true);
				}

				InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, () =>
				{
					ToggleLinksNoFeedback(false);
				});
            });
        }

		private void ToggleLinksNoFeedback(bool value)
        {
			// Without an effects list there are no links to mute, so nothing changes.
			if (companionEffectsList == null)
			{
				return;
			}
			companionEffectsList.ThornLinkEffect.NoFeeback = value;
			companionEffectsList.SkinLinkEffect.NoFeeback = value;
			companionEffectsList.BoostLinkEffect.NoFeeback = value;
			companionEffectsList.EmpowerLinkEffect.NoFeeback = value;
        }

        /// <summary>
        /// Brings the active effects up to the upgraded list by adding differences and removing
        /// dropped effects, instead of clearing and re-adding everything.
        /// </summary>
        public void UpdateUpgradedCompanionEffects(List<StartingEffect> startingEffects)
        {
			List<StartingEffect> incomingEffectInstance = new List<StartingEffect>();
			List<EffectInstance> effectsToRemove = new List<EffectInstance>();

			for (int i = 0; i < startingEffects.Count; i++)
			{
				StartingEffect startingEffect = startingEffects[i];
				bool effectInCurrentEffects = false;

				for (int j = 0; j < activeEffectsList.Count; j++)
				{
					EffectInstance effectInstance = activeEffectsList[j];
					if (startingEffect.Effect == effectInstance.Effect)
					{
						effectInCurrentEffects = true;
						// Only raises: an active Thorn of 2 with an incoming 5 queues +3, while an
						// incoming amount at or below the active one leaves that effect as it is.
						if (startingEffect.EffectAmount > effectInstance.EffectAmount)
						{
							int amountDifference = startingEffect.EffectAmount - effectInstance.EffectAmount;
							incomingEffectInstance.Add(new StartingEffect(startingEffect.Effect, amountDifference));
						}
					}
				}
				if (!effectInCurrentEffects)
				{
					incomingEffectInstance.Add(new StartingEffect(startingEffect));
				}
			}

			for (int i = 0; i < activeEffectsList.Count; i++)
			{
				EffectInstance effectInstance = activeEffectsList[i];

				bool effectInIncomingEffects = false;
				for (int j = 0; j < startingEffects.Count; j++)
				{
					StartingEffect startingEffect = startingEffects[j];
					if (effectInstance.Effect == startingEffect.Effect)
					{
						effectInIncomingEffects = true;
					}
				}
				// Effects missing from the new list are collected here and removed silently
				// afterwards, so activeEffectsList is not changed while it is being iterated.
				if (!effectInIncomingEffects)
				{
					effectsToRemove.Add(effectInstance);
				}
			}

			for (int i = effectsToRemove.Count - 1; i >= 0; i--)
			{
				RemoveEffectWithoutCallbacks(effectsToRemove[i]);
			}

			for (int i = 0; i < incomingEffectInstance.Count; i++)
			{
				// Queued increases and new effects are added with feedback only on a battle
				// companion.
				AddEffect(incomingEffectInstance[i].Effect, incomingEffectInstance[i].EffectAmount, companionForBattle, companionForBattle);
			}
		}

		public override bool OnBeforeBeforeDrawDicePhaseEffect()
        {
			// Collecting results in a list makes every check run and activate; an || chain would
			// stop at the first active effect.
			List<bool> isAnyEffectActive = new List<bool>();
			isAnyEffectActive.Add(IsEffectActiveWithActivation(effectsList.RuinEffect, false, true)); 
			isAnyEffectActive.Add(IsEffectActiveWithActivation(effectsList.NefariousPulseEffect, false, true));
			return isAnyEffectActive.Contains(true);
		}

		public override bool OnBeforeDrawDicePhaseEffects()
		{
			List<bool> isAnyEffectActive = new List<bool>();
			isAnyEffectActive.Add(IsEffectActiveWithActivation(companionEffectsList.ShadowyReflectionEffect, true, true));
			isAnyEffectActive.Add(base.OnBeforeDrawDicePhaseEffects());

			// Dice return to their default state each draw phase before Optimize and Boost can
			// change them again.
			companionAbility.RestoreDiceToDefaultState();
			var diceActivation = GetComponent<UnitsDiceActivation>();

			// Optimize loses one stack each time it converts purifies into a new action.
			if (IsEffectActiveAndDecreaseEffect(companionEffectsList.OptimizeEffect, 1, true, true))
			{
				diceActivation.TurnPurifiesIntoNewAction(companionEffectsList.OptimizeEffect);
				isAnyEffectActive.Add(true);
			}

			// Without an active Boost the dice are unboosted; this counts as activity only if they
			// were boosted before.
			if (IsEffectActiveWithActivation(companionEffectsList.BoostEffect, true, true) == false)
			{
				if (diceActivation.IsBoosted == true)
                {
					isAnyEffectActive.Add(true);
				}
				diceActivation.Boosted(false);
			}

			return isAnyEffectActive.Contains(true);
		}

		/// <summary>
		/// Runs the Boost activation outside the draw phase; its result is ignored.
		/// </summary>
		public void CheckBoostStartOfTurnRepair()
        {
			IsEffectActiveWithActivation(companionEffectsList.BoostEffect, true, true);
		}

		public override bool OnStartTurnEffects()
		{
			List<bool> isAnyEffectActive = new List<bool>();
			isAnyEffectActive.Add(IsEffectActiveWithActivation(companionEffectsList.DischargeEffect, false, true));
			isAnyEffectActive.Add(IsEffectActiveWithActivation(companionEffectsList.AutoTurretEffect, false, true));
			isAnyEffectActive.Add(base.OnStartTurnEffects());

			return isAnyEffectActive.Contains(true);
		}

		public override bool OnEndTurnEffects()
        {
			List<bool> isAnyEffectActive = new List<bool>();
			isAnyEffectActive.Add(IsEffectActiveWithActivation(companionEffectsList.HealbotEffect, false, true));
			// Shadow Mantle is removed at every end of turn and does not count toward the result.
			RemoveEffect(effectsList.ShadowMantleEffect, true);

			isAnyEffectActive.Add(IsEffectActiveWithActivation(effectsList.UnholyMistEffect, true, true));
			isAnyEffectActive.Add(base.OnEndTurnEffects());

			return isAnyEffectActive.Contains(true);
		}

		public override bool OnEndTurnDecreaseEffects()
		{
			List<bool> isAnyEffectActive = new List<bool>();
			isAnyEffectActive.Add(base.OnEndTurnDecreaseEffects());

			// Disoriented drops by one after the base decreases have run.
			isAnyEffectActive.Add(IsEffectActiveAndDecreaseEffect(effectsList.DisorientedEffect, 1, true, true));

			return isAnyEffectActive.Contains(true);
		}

		public override void OnPurifyEffects(float currentCorruption, GameObject source, int purifyAmount)
        {
			base.OnPurifyEffects(currentCorruption, source, purifyAmount);

			// Overflow effects grow only once already active, by the amount just purified.
			if (IsEffectActive(companionEffectsList.PurificationOverflowEffect, false, true))
            {
				AddEffect(companionEffectsList.PurificationOverflowEffect, purifyAmount, true, true);
            }

			IsEffectActiveWithActivationWithPurifyAmountAndSource(companionEffectsList.MultiphaseEffect, purifyAmount, source, false, false);
        }

        public override void OnCorruptEffects(GameObject source, int corruptAmount)
        {
            base.OnCorruptEffects(source, corruptAmount);

			// Only positive corruption feeds the prism omen, doubled (3 becomes 6), and Corruption
			// Overflow; Multiphase and the shining apparatus run for any amount.
			if (corruptAmount > 0)
            {
				ReferenceSingleton<MiscOmensHandler>.Instance.OnPlayerOrSentinelsCorruptedDivinePrismAction(corruptAmount * 2);

				if (IsEffectActive(companionEffectsList.CorruptionOverflowEffect, false, true))
				{
					AddEffect(companionEffectsList.CorruptionOverflowEffect, corruptAmount, true, true);
				}
			}
			
			IsEffectActiveWithActivationWithCorruptAmountAndSource(companionEffectsList.MultiphaseEffect, corruptAmount, source, false, false);

			ReferenceSingleton<HeveliusOmensHandler>.Instance.OnSentinelsCorruptedActivateShiningApparatus(this.gameObject);
        }

        public override void OnRuneCasted(BattleActions.RuneInstance runeInstance)
        {
			// Astral Empower gains one stack per rune cast while it is active.
			if (IsEffectActive(companionEffectsList.AstralEmpowerEffect, false, true))
            {
				AddEffect(companionEffectsList.AstralEmpowerEffect, 1, true, true);
            }
        }

		public void ActivateAreaPurifyCorruptOnBreakEffects(bool recycle)
        {
			// The recycle flag is set before the break effects fire, so it is already current when
			// CompanionCorruptionStats checks JustRecycled.
			SetJustRecycled(recycle);
			IsEffectActiveWithActivation(companionEffectsList.RandiantBombEffect, false, true);
			IsEffectActiveWithActivation(companionEffectsList.CorruptionBlastEffect, false, true);
		}

		public override void OnShuffleDicePoolEffects()
		{
			IsEffectActiveWithActivation(companionEffectsList.ExpelEffect, false, true);
		}

		public int IsBoostLinkEffectActiveGetAmount()
        {
			return IsEffectActiveGetAmount(companionEffectsList.BoostLinkEffect, false);
		}

		public int IsBoostLinkEffectActiveGetCorruptionIncreaseAmount()
        {
			return IsLinkActiveGetCorruptionIncreaseAmount(companionEffectsList.BoostLinkEffect);
        }

		public int IsLinkRockPlateActiveGetCorruptionIncreaseAmount()
        {
			return IsLinkActiveGetCorruptionIncreaseAmount(companionEffectsList.SkinLinkEffect);
		}

		public int IsLinkEmpowerActiveGetCorruptionIncreaseAmount()
        {
			return IsLinkActiveGetCorruptionIncreaseAmount(companionEffectsList.EmpowerLinkEffect);
		}

		public int IsLinkThornActiveGetCorruptionIncreaseAmount()
        {
			return IsLinkActiveGetCorruptionIncreaseAmount(companionEffectsList.ThornLinkEffect);
		}

		/// <summary>
		/// Returns 0 unless the link is active and flagged to raise corruption received. When
		/// enabled, a fixed amount overrides the stack count: a fixed 2 returns 2 whatever the
		/// stacks, otherwise 4 stacks return 4.
		/// </summary>
		public int IsLinkActiveGetCorruptionIncreaseAmount(HeveliusLinkEffect heveliusLinkEffect)
        {
			if (IsEffectActive(heveliusLinkEffect, false, true) && heveliusLinkEffect.IncreaseCorruptionReceived)
			{
				if (heveliusLinkEffect.EnableIncreaseCorruptionReceivedFixedAmount)
				{
					return heveliusLinkEffect.IncreaseCorruptionReceivedFixedAmount;
				}
				return IsEffectActiveGetAmount(heveliusLinkEffect, false);
			}
			return 0;
		}

		/// <summary>
		/// Counts the active links, giving 0 to 4.
		/// </summary>
		public int IsLinksActiveGetAmount()
		{
			return
				(IsEffectActive(companionEffectsList.BoostLinkEffect, false, true) ? 1 : 0) +
				(IsEffectActive(companionEffectsList.SkinLinkEffect, false, true) ? 1 : 0) +
				(IsEffectActive(companionEffectsList.EmpowerLinkEffect, false, true) ? 1 : 0) +
				(IsEffectActive(companionEffectsList.ThornLinkEffect, false, true) ? 1 : 0);
		}

		/// <summary>
		/// Snapshot taken at break; SavePreviousEffects appends to it and only
		/// ResetPreviousEffectsVariables empties it.
		/// </summary>
		List<StartingEffect> previousEffects = new List<StartingEffect>();

		/// <summary>
		/// Builds new entries from each active effect and amount, so later changes to
		/// activeEffectsList don't alter the snapshot.
		/// </summary>
		public void SavePreviousEffects()
        {
			wasBoosted = companionAbility.IsBoosted;
			for (int i = 0; i < activeEffectsList.Count; i++)
            {
				previousEffects.Add(new StartingEffect(activeEffectsList[i].Effect, activeEffectsList[i].EffectAmount));
            }
        }

		public bool IsBoostActive()
        {
			return IsEffectActive(companionEffectsList.BoostEffect, false, true);
		}

		/// <summary>
		/// Same fixed-or-stacks rule as the links, applied to Discharge.
		/// </summary>
		public int IsDischargeActiveGetCorruptionIncreaseAmount()
		{
			if (IsEffectActive(companionEffectsList.DischargeEffect, false, true) && companionEffectsList.DischargeEffect.IncreaseCorruptionReceived)
			{
				if (companionEffectsList.DischargeEffect.EnableIncreaseCorruptionReceivedFixedAmount)
				{
					return companionEffectsList.DischargeEffect.IncreaseCorruptionReceivedFixedAmount;
				}
                return IsEffectActiveGetAmount(companionEffectsList.DischargeEffect, false);
            }
            return 0;
		}

		/// <summary>
		/// Auto Turret fires with the overcorrupted enemy as source only while Lock On is active.
		/// </summary>
		public void EnemyOvercorruptedIsLockOnAndAutoTurretActiveActivateWithSource(GameObject source)
        {
			if (IsEffectActive(companionEffectsList.LockOnEffect, false, true))
            {
				IsEffectActiveWithActivationWithSource(companionEffectsList.AutoTurretEffect, source, false, true);
			}
		}

        /// <summary>
        /// Action value modifiers live on the companion ability, so both calls forward there.
        /// </summary>
        public override void ToggleActionValueModifier(ActionValueModifier actionValueModifier)
        {
            companionAbility.ToggleActionValueModifier(actionValueModifier);
        }

        public override void UpdateActionValueModifier()
        {
            companionAbility.UpdateActionValueModifier();
        }

        #endregion
    }
}
