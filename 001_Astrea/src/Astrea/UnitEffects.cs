/*
 * Keeps a unit's active status effects as pooled EffectInstance objects in activeEffectsList and
 * exposes the battle hooks that trigger, decrease or remove them. AddEffect finds an existing
 * instance for an Effect (compared by reference, first match) and increases it, or takes a new
 * instance from PoolHandler; removals return instances to the pool and then call the Effect's own
 * removal callback. The turn and corruption hooks are virtual, so subclasses add their own checks.
 * Most of them build a list of bools and return whether any entry is true. Feedback for every
 * gain, change, activation and removal goes through unitFeedbackHandler. Awake must run before any
 * add or remove, because both resize the effect grid it looks up.
 */
using Astrea.BattleActions;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class UnitEffects : MonoBehaviour
    {
        [Header("Effect Instance")]
        [SerializeField] protected GameObject effectInstancePrefab;

        [Header("Components")]
        [SerializeField] private Transform effectsHolder;
        /// <summary>
        /// Receives every enqueued or directly played feedback from this class; it is exposed
        /// read-only through UnitFeedbackHandler below.
        /// </summary>
        [SerializeField] protected UnitFeedbackHandler unitFeedbackHandler;
        [SerializeField] private bool enableUnitEffectsJoystickInput;
        /// <summary>
        /// NaughtyAttributes ShowIf only hides this field in the inspector until
        /// enableUnitEffectsJoystickInput is ticked; it is not read anywhere in this class.
        /// </summary>
        [SerializeField, ShowIf(nameof(enableUnitEffectsJoystickInput))] protected UnitEffectsJoystickInput unitEffectsJoystickInput;

        [Header("Effects")]
        [SerializeField] protected EffectsList effectsList;

        public UnitFeedbackHandler UnitFeedbackHandler => unitFeedbackHandler;
        public EffectsList EffectsList => effectsList;

        /// <summary>
        /// Found in Awake and written by CheckEffectInstancesAmountAdjustSizes whenever the
        /// instance count changes.
        /// </summary>
        private GridLayoutGroup gridLayoutGroup;

        /// <summary>
        /// One entry per distinct Effect as long as instances are added through AddEffect, which
        /// reuses an existing instance instead of adding a second one. Every lookup below scans it
        /// from index 0 and stops at the first match.
        /// </summary>
        public System.Collections.Generic.List<EffectInstance> activeEffectsList = new();

        private void Awake()
        {
            gridLayoutGroup = GetComponentInChildren<GridLayoutGroup>();
        }

        #region OthersCallbacks
        /// <summary>
        /// The list is empty, so the base version always returns false; subclasses override it to
        /// report effects of their own.
        /// </summary>
        public virtual bool OnBeforeBeforeDrawDicePhaseEffect()
        {
            return new System.Collections.Generic.List<bool>() { }.Contains(true);
        }
        /// <summary>
        /// Each check inside the list initializer and each Add runs in full, because collecting
        /// into a list does not short-circuit. Every effect is removed, decreased or activated even
        /// when an earlier one already reported true, and the final Contains(true) only merges the
        /// results.
        /// </summary>
        public virtual bool OnBeforeDrawDicePhaseEffects()
        {
            System.Collections.Generic.List<bool> activatedEffectsList = new()
            {
                IsEffectActiveRemoveEffect(effectsList.IncorruptibleEffect)
            };

            // Barrier decay and light shield removal are skipped on the first turn of a battle and
            // only happen once BattleTurnCounter reaches 2.
            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentBattle.BattleTurnCounter > 1)
                {
                activatedEffectsList.Add(IsEffectActiveAndDecreaseEffect(effectsList.BarrierEffect, 1));
                activatedEffectsList.Add(RemoveLightShield());
            }

            activatedEffectsList.Add(IsEffectActiveWithActivation(effectsList.SafeguardEffect));
            activatedEffectsList.Add(IsEffectActiveWithActivation(effectsList.DisorderedNextTurnEffect));

            return activatedEffectsList.Contains(true);
        }

        /// <summary>
        /// Returns true only when a light shield was actually removed. If Fortify protected the
        /// shield, the result is false even though Fortify lost one stack.
        /// </summary>
        public virtual bool RemoveLightShield()
        {
            System.Collections.Generic.List<bool> activatedEffectsList = new();

            bool notPlayer = this is not PlayerEffects;
            // Because of &&, Fortify is neither checked nor decreased for PlayerEffects, so a
            // player's light shield is always removed if present. For any other unit, an active
            // Fortify loses 1 stack and the shield is kept.
            bool playerFortified = notPlayer && IsEffectActiveAndDecreaseEffect(effectsList.FortifyEffect, 1);

            if (!playerFortified)
            {
                activatedEffectsList.Add(IsEffectActiveRemoveEffect(effectsList.LightShieldEffect));
            }

            return activatedEffectsList.Contains(true);
        }
        /// <summary>
        /// Base units always report true here; subclasses can override to report real activations.
        /// </summary>
        public virtual bool OnStartTurnEffects()
        {
            return true;
        }
        public virtual void OnStartTurnDecreaseEffects()
        {
        }
        /// <summary>
        /// Affliction, Relief and Agony activate without the activation feedback, while Hammerhead
        /// Will uses the default feedback. As in the before-draw hook, every entry is evaluated
        /// before Contains(true).
        /// </summary>
        public virtual bool OnEndTurnEffects()
        {
            System.Collections.Generic.List<bool> activatedEffectsList = new()
            {
                IsEffectActiveWithActivation(effectsList.AfflictionEffect, false),
            };

            // Relief is not activated at turn end for CorruptedAnimalEffects units, even if the
            // effect is present.
            if (this is not CorruptedAnimalEffects)
            {
                activatedEffectsList.Add(IsEffectActiveWithActivation(effectsList.ReliefEffect, false));
            }

            activatedEffectsList.Add(IsEffectActiveWithActivation(effectsList.AgonyEffect, false));
            activatedEffectsList.Add(IsEffectActiveWithActivation(effectsList.HammerheadWillEffect));

            return activatedEffectsList.Contains(true);
        }
        public virtual bool OnEndTurnDecreaseEffects()
        {
            return false;
        }
        public virtual void OnStartPlayerTurn()
        {
        }
        public virtual void OnStartCorruptPlayerState()
        {
            // Goes through the logging DecreaseEffect overload, so a unit without an Electrostatic
            // Field only gets a debug message.
            DecreaseEffect(effectsList.ElectrostaticFieldEffect, 1);
        }
        public virtual void OnEndCorruptPlayerState()
        {
        }
        public virtual void OnEndOfAllTurns()
        {
            // Smoke Bomb loses one stack once per round, after all units have taken their turns.
            DecreaseEffect(effectsList.SmokeBombEffect, 1);
        }
        public virtual void OnPurifyEffects(float currentCorruption, GameObject source, int purifyAmount)
        {
        }
        /// <summary>
        /// Vendetta activates on every corruption. Vorpal Plate only activates when a source object
        /// is known, and it is passed that source without feedback.
        /// </summary>
        public virtual void OnCorruptEffects(GameObject source, int corruptAmount)
        {
            IsEffectActiveWithActivation(effectsList.VendettaEffect);

            if (source != null)
            {
                IsEffectActiveWithActivationWithSource(effectsList.VorpalPlateEffect, source, false);
            }

            // Corrupted Bubble is first checked with no feedback; it is then activated, without
            // feedback or an amount update, only if CheckVortexBubbleEffect accepts the corrupt
            // amount.
            if (IsEffectActive(effectsList.CorruptedBubbleEffect, false, true) && effectsList.CorruptedBubbleEffect.CheckVortexBubbleEffect(corruptAmount))
            {
                IsEffectActiveWithActivation(effectsList.CorruptedBubbleEffect, false, false);
            }
        }
        #endregion
        #region DiceCastedEffects
        public void OnSpecificDiceCastedBeforeActionCasted(Dice dice)
        {
            // Runs before the action of the cast dice resolves. It activates every matching
            // Scarlet Sigil instance with this dice, not only the first.
            ActivateDiceSpecificEffects(effectsList.ScarletSigilEffect, dice);
        }
        public virtual void OnSpecificDiceCasted(Dice dice)
        {
        }

        public virtual void OnRuneCasted(RuneInstance runeInstance)
        {
        }

        public virtual void OnShuffleDicePoolEffects()
        {
        }
        #endregion
        #region EffectsCallbacks
        public bool IsMinimizeActive()
        {
            return IsEffectActive(effectsList.MinimizeEffect, false);
        }
        /// <summary>
        /// Two calls in sequence: the first plays the activation feedback, and the second decreases
        /// Minimize by 1 with its own decrease feedback. The returned value comes from the second
        /// call.
        /// </summary>
        public bool IsMinimizeEffectActiveAndDecreaseEffect()
        {
            IsEffectActive(effectsList.MinimizeEffect);
            return IsEffectActiveAndDecreaseEffect(effectsList.MinimizeEffect, 1);
        }
        public bool IsCorruptedEnhanceActive()
        {
            return IsEffectActive(effectsList.CorruptedEnhanceEffect, false);
        }
        public CorruptedEnhanceEffect GetCorruptedEnhanceEffect()
        {
            return effectsList.CorruptedEnhanceEffect;
        }
        public bool IsCorruptedEnhanceActiveAndDecreaseEffect()
        {
            // Same pattern as Minimize: feedback first, then a decrease of 1 whose found/not-found
            // result is returned.
            IsEffectActive(effectsList.CorruptedEnhanceEffect);
            return IsEffectActiveAndDecreaseEffect(effectsList.CorruptedEnhanceEffect, 1);
        }

        public bool IsDisoriented()
        {
            // Unlike the neighbouring checks, this one plays the effect feedback whenever the unit
            // is disoriented.
            return IsEffectActive(effectsList.DisorientedEffect);
        }
        public Dice RandomizeValue(Dice dice)
        {
            // Delegates straight to the Disoriented effect asset and does not check whether the
            // effect is active on this unit.
            return effectsList.DisorientedEffect.RandomizeValue(dice);
        }
        public bool IsHypersensitiveAuraEffectActive()
        {
            return IsEffectActive(effectsList.HypersensitiveAuraEffect, false);
        }
        /// <summary>
        /// Despite the name, this returns the Darkness Aura amount, 0 when it is absent, and plays
        /// feedback when it is present.
        /// </summary>
        public int IsDarknessAuraEffectActive()
        {
            return IsEffectActiveGetAmount(effectsList.DarknessAuraEffect);
        }
        public bool IsElectrostaticField()
        {
            return IsEffectActive(effectsList.ElectrostaticFieldEffect, false);
        }
        public bool IsHornetDust()
        {
            return IsEffectActive(effectsList.HornetDustEffect, false, true);
        }
        public int IsHornetDustGetAmount()
        {
            return IsEffectActiveGetAmount(effectsList.HornetDustEffect);
        }
        public int IsAfflictionActiveGetAmount()
        {
            return IsEffectActiveGetAmount(effectsList.AfflictionEffect, false);
        }
        /// <summary>
        /// Positions the Affliction VFX for the case where Relief and Affliction show together, and
        /// reports whether Affliction was present.
        /// </summary>
        public bool IsAfflictionActiveSetReliefAndAfflictionActivePosition()
        {
            if (IsEffectActive(effectsList.AfflictionEffect, false))
            {
                Debug.Log("here2");
                effectsList.AfflictionEffect.SetReliefAndAfflictionActivePosition(gameObject);
                return true;
            }

            return false;
        }
        public void IsAfflictionActiveResetPosition()
        {
            // Puts the Affliction VFX back at local x = 0; nothing happens when the effect is
            // absent.
            if (IsEffectActive(effectsList.AfflictionEffect, false))
            {
                effectsList.AfflictionEffect.SetVFXLocalXPosition(gameObject, 0);
            }
        }
        /// <summary>
        /// Mirror of the Affliction version for the Relief VFX.
        /// </summary>
        public bool IsReliefActiveSetReliefAndAfflictionActivePosition()
        {
            if (IsEffectActive(effectsList.ReliefEffect, false))
            {
                effectsList.ReliefEffect.SetReliefAndAfflictionActivePosition(gameObject);
                return true;
            }

            return false;
        }
        public void IsReliefActiveResetPosition()
        {
            if (IsEffectActive(effectsList.ReliefEffect, false))
            {
                effectsList.ReliefEffect.SetVFXLocalXPosition(gameObject, 0);
            }
        }

        public int IsFissionExpertiseGetAmount()
        {
            // Returns the current Fission Expertise amount silently, or 0 when it is absent.
            return IsEffectActiveGetAmount(effectsList.FissionExpertiseEffect, false);
        }
        public void IsFissionExpertiseActive()
        {
            // Called only for its feedback; the found/not-found result is discarded.
            IsEffectActive(effectsList.FissionExpertiseEffect);
        }
        #endregion
        #region ModifyActionValues
        public virtual void ToggleActionValueModifier(ActionValueModifier actionValueModifier)
        {
        }
        public virtual void UpdateActionValueModifier()
        {
        }
        #endregion
        #region Add/Remove/Decrease/IsActive

        /// <summary>
        /// Order in battle scenes: omen delegates can rewrite the amount, Bloody Solstice may
        /// double it, Darkness Aura reduces light shields, and Protection or Hollow Skin can cancel
        /// the effect. Only then is the effect increased or created, and omens that react to a
        /// gained shield or empower are invoked last. Outside battle scenes only the
        /// increase/create step runs.
        /// </summary>
        public virtual void AddEffect(Effect effect, int effectAmount, bool effectFeedback = true, bool callEffectsCallbacks = true, GameObject source = null, bool gainingEffectVFXAndSFX = true, int renderLayer = -1, bool ignoreNegatableByEffectEnum = false)
        {
            if (GameScenesUtils.IsBattleScene())
            {
                // Only one omen delegate can apply, chosen by which effect is being added; a null
                // delegate leaves the amount unchanged.
                void CheckEffectsBeforeBloodySolstice()
                {
                    if (effect == effectsList.LightShieldEffect)
                    {
                        if (ReferenceSingleton<MiscOmensHandler>.Instance.SleepyPillowOmenAction != null)
                        {
                            effectAmount = ReferenceSingleton<MiscOmensHandler>.Instance.SleepyPillowOmenAction.Invoke(effectAmount);
                        }
                    }
                    else if (effect == effectsList.ReliefEffect)
                    {
                        if (ReferenceSingleton<SothisOmensHandler>.Instance.TaintedKhepreshReliefOmenAction != null)
                        {
                            effectAmount = ReferenceSingleton<SothisOmensHandler>.Instance.TaintedKhepreshReliefOmenAction.Invoke(effectAmount);
                        }
                    }
                    else if (effect == effectsList.EmpowerEffect)
                    {
                        if (ReferenceSingleton<CellariusOmensHandler>.Instance.SapphireFishingRodOmenAction != null)
                        {
                            effectAmount = ReferenceSingleton<CellariusOmensHandler>.Instance.SapphireFishingRodOmenAction.Invoke(effectAmount);
                        }
                    }
                }
                // Doubles the amount when the player is the source, the effect is one Hollow Skin
                // can negate, and the player is in Bloody Solstice. On the player itself, the two
                // Bloody Solstice effects are not doubled. Example: 3 Hollow-Skin-negatable stacks
                // cast by a player in Bloody Solstice on an enemy become 6.
                int CheckBloodySolsticeEffect(int _effectAmount)
                {
                    BattleHandler battleHandler = ReferenceSingleton<BattleHandler>.Instance;

                    if (battleHandler.IsSourcePlayer(source)
                        && effect.NegatableByEffectEnum == ProtectionHollowSkinEnum.HOLLOWSKIN
                        && battleHandler.PlayerGameObject.GetComponent<PlayerEffects>().IsPlayerBloodySolstice())
                    {
                        if (this is PlayerEffects playerEffects)
                        {
                            if (effect != playerEffects.PlayerEffectsList.BloodySolsticeNextTurnEffect
                                && effect != playerEffects.PlayerEffectsList.BloodySolsticeActiveEffect)
                            {
                                return _effectAmount *= 2;
                            }
                        }
                        else
                        {
                            return _effectAmount *= 2;
                        }
                    }

                    return _effectAmount;
                }
                // The omen step must run first, so any doubling applies to the amount the omens
                // already changed.
                CheckEffectsBeforeBloodySolstice();
                effectAmount = CheckBloodySolsticeEffect(effectAmount);

                if (effect == effectsList.LightShieldEffect)
                {
                    // The Darkness Aura total from the current active units is subtracted from
                    // light shield gains. Example: 5 shield against an aura of 2 adds 3; 2 against
                    // an aura of 3 gives -1, so nothing is added and the Shielded Crossbow omen
                    // below never fires.
                    effectAmount -= ReferenceSingleton<AssetsReference>.Instance.CurrentActiveUnits.IsDarknessAuraEffectActiveGetAmount();
                    if (effectAmount <= 0)
                    {
                        return;
                    }
                }

                // Each negating effect is activated, and so can be consumed, only when the
                // incoming effect matches its category. When it is present, the whole addition is
                // dropped. Doubling has already happened by then, so it does not affect whether
                // negation occurs.
                if (!ignoreNegatableByEffectEnum)
                {
                    if (effect.NegatableByEffectEnum == ProtectionHollowSkinEnum.PROTECTION)
                    {
                        if (IsEffectActiveWithActivation(effectsList.ProtectionEffect))
                        {
                            return;
                        }
                    }
                    else if (effect.NegatableByEffectEnum == ProtectionHollowSkinEnum.HOLLOWSKIN)
                    {
                        if (IsEffectActiveWithActivation(effectsList.HollowSkinEffect))
                        {
                            return;
                        }
                    }
                }
            }

            EffectInstance effectInstance = IsEffectActiveGetEffectInstance(effect);
            if (effectInstance != null)
            {
                // An amount equal to EffectsValues.NO_VALUE suppresses the increase feedback but
                // still increases the existing instance.
                bool doNotEnqueueFeedback = effectAmount == EffectsValues.NO_VALUE;

                IncreaseEffect(effectInstance, effectAmount, source, doNotEnqueueFeedback ? false : effectFeedback, callEffectsCallbacks, gainingEffectVFXAndSFX);
            }
            else
            {
                // The pooled object is requested by the prefab's name with effectsHolder as the
                // holder, so every effect icon comes from the same prefab.
                effectInstance = ReferenceSingleton<PoolHandler>.Instance.GetObject(effectInstancePrefab.name, effectsHolder).GetComponent<EffectInstance>();

                // The instance is added to the list and the grid resized before Initialize runs.
                // The gain feedback is enqueued before the instance itself is set up.
                activeEffectsList.Add(effectInstance);
                CheckEffectInstancesAmountAdjustSizes();

                if (effectFeedback)
                {
                    unitFeedbackHandler.EnqueueEffectFeedbackAndPlay(effect, effectAmount, gainingEffectVFXAndSFX, true);
                }

                effectInstance.Initialize(effect, effectAmount, gameObject, source, effectFeedback, callEffectsCallbacks, gainingEffectVFXAndSFX, renderLayer);
            }

            // These omen hooks get the final amount after every adjustment above and fire for both
            // a new and an increased instance.
            if (GameScenesUtils.IsBattleScene())
            {
                if (effect == effectsList.LightShieldEffect)
                {
                    ReferenceSingleton<MiscOmensHandler>.Instance.ShieldedCrossbowOmenAction?.Invoke(effectAmount, gameObject);
                    return;
                }
                else if (effect == effectsList.EmpowerEffect)
                {
                    ReferenceSingleton<CellariusOmensHandler>.Instance.WaterSwordOmenAction?.Invoke(effectAmount, gameObject);
                    return;
                }
            }
        }

        /// <summary>
        /// Picks icon size from the count: up to 8 uses 53-pixel cells, 9 or 10 uses 48, and
        /// exactly 11 uses 38 with a top padding of -2. Example: adding a ninth effect switches to
        /// 48-pixel cells with spacing (2, -2). With 12 or more the layout is left as last set.
        /// </summary>
        private void CheckEffectInstancesAmountAdjustSizes()
        {
            if (activeEffectsList.Count <= 8)
            {
                gridLayoutGroup.cellSize = Vector2.one * 53;
                gridLayoutGroup.spacing = new Vector2(0, -4);
                gridLayoutGroup.padding.top = 5;
            }
            else if (activeEffectsList.Count <= 10)
            {
                gridLayoutGroup.cellSize = Vector2.one * 48;
                gridLayoutGroup.spacing = new Vector2(2, -2);
                gridLayoutGroup.padding.top = 3;
            }
            else if (activeEffectsList.Count == 11)
            {
                gridLayoutGroup.cellSize = Vector2.one * 38;
                gridLayoutGroup.spacing = new Vector2(3, 4);
                gridLayoutGroup.padding.top = -2;
            }
        }

        private void SetAllEffectInstancesEffectAmountTextFontSize(int size)
        {
            // Applies the same font size to the amount text of each active instance through the
            // InteractThroughItems helper.
            activeEffectsList.InteractThroughItems(delegate (EffectInstance effectInstance)
            {
                effectInstance.SetEffectAmountTextFontSize(size); return;
            });
        }

        private void IncreaseEffect(EffectInstance effectInstance, int amount, GameObject source, bool effectFeedback, bool callEffectsCallbacks, bool gainingEffectVFXAndSFX)
        {

            // The increase feedback is enqueued before the instance changes, so it shows the added
            // amount rather than the new total.
            if (effectFeedback)
            {
                unitFeedbackHandler.EnqueueIncreaseDecreaseEffectFeedbackAndPlay(effectInstance.Effect, amount, gainingEffectVFXAndSFX);
            }
            effectInstance.IncreaseEffect(amount, source, callEffectsCallbacks, gainingEffectVFXAndSFX);
        }
        public void DecreaseEffect(Effect effect, int amount, bool activateFeedback = true)
        {
            // A zero decrease is only logged, so no feedback or instance change happens.
            if (amount == 0)
            {
                Debug.Log("UNIT EFFECT " + gameObject.name + ": Trying to decrease effect: " + effect.name + " by 0", gameObject);
                return;
            }

            EffectInstance effectInstance = IsEffectActiveGetEffectInstance(effect);
            if (effectInstance != null)
            {
                DecreaseEffect(effectInstance, amount, activateFeedback);
            }
            else
            {
                // Missing effects are logged rather than treated as an error, so callers may
                // decrease effects the unit does not have.
                Debug.Log("UNIT EFFECT " + gameObject.name + ": Effect instance null, trying to decrease effect " + effect.name + " by " + amount, gameObject);
            }
        }
        public void DecreaseEffect(EffectInstance effectInstance, int amount, bool activateFeedback = true, bool removeOnZero = true)
        {
            // Amounts at or above EffectsValues.INFINITY are never decreased by this class.
            if (effectInstance.EffectAmount >= EffectsValues.INFINITY)
            {
                return;
            }

            // The negative change feedback is enqueued only when feedback is on and the instance
            // will stay above zero, or when removeOnZero is false. Example: 3 stacks decreased by
            // 1 show -1; 1 stack decreased by 1 skips it here, and the instance's DecreaseEffect
            // receives the same activateFeedback flag.
            if ((effectInstance.EffectAmount - amount > 0 && activateFeedback)
                || (!removeOnZero && activateFeedback))
            {
                unitFeedbackHandler.EnqueueIncreaseDecreaseEffectFeedbackAndPlay(effectInstance.Effect, -amount, false);
                effectInstance.DecreaseEffect(amount, activateFeedback, removeOnZero);
            }
            else
            {
                effectInstance.DecreaseEffect(amount, activateFeedback, removeOnZero);
            }
        }
        public void RemoveEffect(EffectInstance effectInstance, bool activateFeedback = true)
        {
            // Instances not in the list are ignored, so removing the same instance twice does
            // nothing the second time.
            if (!activeEffectsList.Contains(effectInstance))
            {
                return;
            }

            if (activateFeedback)
            {
                RemoveEffect(effectInstance);
                // The removal feedback is enqueued after the instance has gone back to the pool,
                // using its Effect and EffectAmount as read at that point.
                unitFeedbackHandler.EnqueueRemoveEffectFeedbackAndPlay(effectInstance.Effect, effectInstance.EffectAmount);
            }
            else
            {
                RemoveEffect(effectInstance);
            }
        }

        /// <summary>
        /// Order: return to pool, drop from the list, resize the grid, then run the Effect's
        /// removal callback with the final amount and this unit's GameObject. This overload skips
        /// the membership check and the removal feedback.
        /// </summary>
        private void RemoveEffect(EffectInstance effectInstance)
        {
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(effectInstance.gameObject);
            activeEffectsList.Remove(effectInstance);
            CheckEffectInstancesAmountAdjustSizes();
            effectInstance.Effect.RemoveEffect(effectInstance.EffectAmount, gameObject);
        }
        /// <summary>
        /// Same as the private RemoveEffect except that the Effect's removal callback is not
        /// called.
        /// </summary>
        protected void RemoveEffectWithoutCallbacks(EffectInstance effectInstance)
        {
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(effectInstance.gameObject);
            activeEffectsList.Remove(effectInstance);
            CheckEffectInstancesAmountAdjustSizes();
        }
        public void RemoveEffect(Effect effect, bool activateFeedback = true)
        {
            EffectInstance effectInstance = IsEffectActiveGetEffectInstance(effect);
            if (effectInstance != null)
            {
                RemoveEffect(effectInstance, activateFeedback);
            }
        }
        public void RemoveAllEffectsWithCallbacks()
        {
            // Iterates backwards because each removal shrinks activeEffectsList. The
            // single-argument call binds to the private overload, so callbacks run but no removal
            // feedback is played.
            for (int i = activeEffectsList.Count - 1; i >= 0; i--)
            {
                RemoveEffect(activeEffectsList[i]);
            }
        }
        public void ActivateOnRemoveEffectEndOfBattleCallback()
        {
            // Only notifies each Effect of the battle's end with its current amount. The instances
            // stay in the list.
            for (int i = activeEffectsList.Count - 1; i >= 0; i--)
            {
                EffectInstance effectInstance = activeEffectsList[i];
                effectInstance.Effect.OnRemoveEffectEndOfBattle(effectInstance.EffectAmount, gameObject);
            }
        }
        public void RemoveAllEffectsVFX()
        {
            for (int i = activeEffectsList.Count - 1; i >= 0; i--)
            {
                // Clears the constant VFX of every active effect but leaves the instances and
                // their amounts in place.
                activeEffectsList[i].Effect.RemoveConstantVFX(gameObject);
            }
        }
        public void RemoveAllEffectWithoutCallbacks()
        {
            for (int i = activeEffectsList.Count - 1; i >= 0; i--)
            {
                EffectInstance effectInstance = activeEffectsList[i];
                RemoveEffectWithoutCallbacks(effectInstance);
            }
        }
        /// <summary>
        /// Returns the first instance whose Effect is the same reference, or null when none
        /// matches.
        /// </summary>
        public EffectInstance IsEffectActiveGetEffectInstance(Effect effect)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    return activeEffectsList[i];
                }
            }
            return null;
        }
        /// <summary>
        /// When found, feedback is either queued with other feedback or played at once, depending
        /// on enqueueFeedback; no instance state changes.
        /// </summary>
        public bool IsEffectActive(Effect effect, bool activateFeedback = true, bool enqueueFeedback = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    if (activateFeedback)
                    {
                        if (enqueueFeedback)
                        {
                            unitFeedbackHandler.EnqueueEffectFeedbackAndPlay(effect);
                        }
                        else
                        {
                            unitFeedbackHandler.PlayFeedbackNotEnqueuing(effect);
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike IsEffectActive, this also calls ActivateEffect on the first matching instance.
        /// updateAmount is passed through, so the instance decides whether its amount changes.
        /// </summary>
        public bool IsEffectActiveWithActivation(Effect effect, bool activateFeedback = true, bool updateAmount = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i] == null)
                {
                    Debug.Log("-------------IsEffectActiveWithActivation activeEffectsList[i] IS NULL-------------");
                }
                if (activeEffectsList[i].Effect == effect)
                {
                    if (activateFeedback)
                    {
                        unitFeedbackHandler.EnqueueEffectFeedbackAndPlay(effect);
                    }
                    activeEffectsList[i].ActivateEffect(updateAmount);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same as IsEffectActiveWithActivation, but the activating GameObject is passed to the
        /// instance.
        /// </summary>
        public bool IsEffectActiveWithActivationWithSource(Effect effect, GameObject source, bool activateFeedback = true, bool updateAmount = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    if (activateFeedback)
                    {
                        unitFeedbackHandler.EnqueueEffectFeedbackAndPlay(effect);
                    }
                    activeEffectsList[i].ActivateEffectWithSource(source, updateAmount);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same search, but calls OptionalActivateEffect, leaving the instance to decide whether it
        /// activates.
        /// </summary>
        public bool IsEffectActiveWithOptionalActivation(Effect effect, bool activateFeedback = true, bool updateAmount = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    if (activateFeedback)
                    {
                        unitFeedbackHandler.EnqueueEffectFeedbackAndPlay(effect);
                    }
                    activeEffectsList[i].OptionalActivateEffect(updateAmount);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns 0 both when the effect is absent and when its amount is 0.
        /// </summary>
        public int IsEffectActiveGetAmount(Effect effect, bool activateFeedback = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    if (activateFeedback)
                    {
                        unitFeedbackHandler.EnqueueEffectFeedbackAndPlay(effect);
                    }
                    return activeEffectsList[i].EffectAmount;
                }
            }
            return 0;
        }
        /// <summary>
        /// Returns true whenever the effect is found, even if the decrease was skipped because the
        /// amount is at or above INFINITY.
        /// </summary>
        public bool IsEffectActiveAndDecreaseEffect(Effect effect, int amount = 1, bool activateFeedback = true, bool removeOnZero = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    DecreaseEffect(activeEffectsList[i], amount, activateFeedback, removeOnZero);
                    return true;
                }
            }
            return false;
        }
        public bool IsEffectActiveAndDecreaseEffectByHalf(Effect effect, bool activateFeedback = true, bool removeOnZero = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    // Removes half the stacks, rounded up. Example: 5 stacks give ceil(2.5) = 3,
                    // leaving 2; 1 stack gives 1, leaving 0.
                    int amount = Mathf.CeilToInt(activeEffectsList[i].EffectAmount / 2f);
                    DecreaseEffect(activeEffectsList[i], amount, activateFeedback, removeOnZero);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the amount read before the decrease. Example: 4 stacks decreased by 1 return 4.
        /// </summary>
        public int IsEffectActiveGetAmountAndDecreaseEffect(Effect effect, int amount, bool activateFeedback = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    int _amount = activeEffectsList[i].EffectAmount;
                    DecreaseEffect(activeEffectsList[i], amount, activateFeedback);
                    return _amount;
                }
            }
            return 0;
        }
        /// <summary>
        /// Returns the amount read before removal, or 0 when the effect is absent.
        /// </summary>
        public int IsEffectActiveGetAmountAndRemoveEffect(Effect effect, bool activateFeedback = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    EffectInstance effectInstance = activeEffectsList[i];
                    int _amount = effectInstance.EffectAmount;
                    RemoveEffect(effectInstance, activateFeedback);
                    return _amount;
                }
            }
            return 0;
        }
        /// <summary>
        /// Removes the first matching instance through the public RemoveEffect, so the membership
        /// check and optional removal feedback apply.
        /// </summary>
        public bool IsEffectActiveRemoveEffect(Effect effect, bool activateFeedback = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    EffectInstance effectInstance = activeEffectsList[i];
                    RemoveEffect(effectInstance, activateFeedback);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Has no early return, so every instance of this effect is activated with the dice.
        /// </summary>
        public void ActivateDiceSpecificEffects(Effect effect, Dice dice, bool updateAmount = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    activeEffectsList[i].ActivateEffectWithSpecificDice(dice, updateAmount);
                }
            }
        }
        /// <summary>
        /// Passes the purify amount and its source to the first matching instance after the
        /// optional feedback.
        /// </summary>
        public bool IsEffectActiveWithActivationWithPurifyAmountAndSource(Effect effect, int purifyAmount, GameObject source, bool activateFeedback = true, bool updateAmount = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    if (activateFeedback)
                    {
                        unitFeedbackHandler.EnqueueEffectFeedbackAndPlay(effect);
                    }
                    activeEffectsList[i].ActivateEffectWithPurifyAmountAndSource(purifyAmount, source, updateAmount);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Corruption counterpart of the purify variant: the corrupt amount and source go to the
        /// first matching instance.
        /// </summary>
        public bool IsEffectActiveWithActivationWithCorruptAmountAndSource(Effect effect, int corruptAmount, GameObject source, bool activateFeedback = true, bool updateAmount = true)
        {
            for (int i = 0; i < activeEffectsList.Count; i++)
            {
                if (activeEffectsList[i].Effect == effect)
                {
                    if (activateFeedback)
                    {
                        unitFeedbackHandler.EnqueueEffectFeedbackAndPlay(effect);
                    }
                    activeEffectsList[i].ActivateEffectWithCorruptAmountAndSource(corruptAmount, source, updateAmount);
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}
