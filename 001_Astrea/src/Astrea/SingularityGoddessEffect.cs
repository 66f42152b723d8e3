/*
 * Drives a two-form enemy cycle. Initialize records the starting counter, starts in state one and
 * casts six hex actions with amount 1 on the owner. Each plain activation adds one Decay every
 * turnsToGainDecay battle turns. Each activation with a source decrements the counter. When the
 * counter reaches zero, a queued coroutine swaps the starting effect, the dice and the
 * over-corruption data between the state one and state two assets, then removes this effect. This
 * class's RemoveEffect re-adds the effect at the starting amount. CrimsonEquinoxEffect reads
 * StateOne and ChangingAstreaState to decide whether to recharge.
 */
using Astrea.BattleActions;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "SingularityGoddessEffect", menuName = "Data/Battle/Effects/Enemy/SingularityGoddess Effect")]
    public class SingularityGoddessEffect : Effect
    {
        [Header("State Changer")]
        [SerializeField] private CorruptedAnimalData stateOneAstreaCorruptedAnimalData;
        [SerializeField] private CorruptedAnimalData stateTwoAstreaCorruptedAnimalData;

        [Header("Hex Action")]
        [SerializeField] private HexAction woundHexAction;
        [SerializeField] private HexAction dizzyHexAction;
        [SerializeField] private HexAction confuseHexAction;
        [SerializeField] private HexAction paralyzedHexAction;
        [SerializeField] private HexAction madnessHexAction;
        [SerializeField] private HexAction plagueHexAction;

        [Header("Decay Effect")]
        [SerializeField] private int turnsToGainDecay;
        [SerializeField] private DecayEffect decayEffect;

        [Header("Astrea Level")]
        [SerializeField] private DifficultyLevel astreaLevel;

        [System.NonSerialized] private int startingAmount;
        /// <summary>
        /// True in state one; flipped after each completed state change.
        /// </summary>
        [System.NonSerialized] private bool stateOne;

        public bool StateOne => stateOne;

        /// <summary>
        /// True from the moment the counter hits zero until the swap coroutine finishes; while it
        /// is set, activations with a source are ignored.
        /// </summary>
        [System.NonSerialized] private bool changingAstreaState;

        public bool ChangingAstreaState => changingAstreaState;


        /// <summary>
        /// Replaces the serialized state assets that the state-change coroutine reads.
        /// </summary>
        public void SetStateOneCorruptedAnimalData(CorruptedAnimalData stateOneAstreaCorruptedAnimalData)
        {
            this.stateOneAstreaCorruptedAnimalData = stateOneAstreaCorruptedAnimalData;
        }

        public void SetStateTwoCorruptedAnimalData(CorruptedAnimalData stateTwoAstreaCorruptedAnimalData)
        {
            this.stateTwoAstreaCorruptedAnimalData = stateTwoAstreaCorruptedAnimalData;
        }

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            return Smart.Format(GetLocalizedDescription(), localizationManager.GetLocalizedAtTheStartOfTheBattle(),//{0} inicio
                Smart.Format(localizationManager.GetLocalizedEveryXTurns(), turnsToGainDecay),//{1} cada
                 1,//{2} SoloNumero
                decayEffect.GetEffectName(),//{3} nombre efecto
                startingAmount,//{4} cantidad iniciar batalla
                amount//{5} al comienzo del turno
                );
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            startingAmount = effectAmount;

            stateOne = true;
            changingAstreaState = false;

            woundHexAction.CastAmount(1, effectOwner);
            dizzyHexAction.CastAmount(1, effectOwner);
            confuseHexAction.CastAmount(1, effectOwner);
            paralyzedHexAction.CastAmount(1, effectOwner);
            madnessHexAction.CastAmount(1, effectOwner);
            plagueHexAction.CastAmount(1, effectOwner);
        }

        public override int ActivateEffect(int effectAmount, GameObject effectOwner)
        {
            // Example: with turnsToGainDecay 3, Decay is added on battle turns 3, 6 and 9.
            // turnsToGainDecay must be nonzero, since it is used as a divisor.
            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunStats.CurrentBattle.BattleTurnCounter % turnsToGainDecay == 0)
            {
                UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
                unitEffects.IsEffectActive(this, true, true);

                unitEffects.AddEffect(decayEffect, 1, true, true);
            }

            return effectAmount;
        }

        public override int ActivateEffectWithSource(int effectAmount, GameObject effectOwner, GameObject source)
        {
            if (changingAstreaState)
            {
                return effectAmount;
            }

            GameStateManager gameStateManager = ReferenceSingleton<GameStateManager>.Instance;
            UnitEffects unitEffects = effectOwner.GetComponent<UnitEffects>();
            // Example: with counter 2, the counter is decreased to 1 and the instance blinks as a
            // last-step warning. With counter 1, the state change is queued and the counter is
            // then decreased to 0.
            int finalEffectAmount = effectAmount - 1;

            // Same test as finalEffectAmount == 0.
            if (effectAmount - 1 == 0)
            {
                changingAstreaState = true;

                gameStateManager.ActionsQueueState.EnqueueAfterAction(ChangeAstreaStateAfterActivatingHerDice(effectOwner, unitEffects));
                gameStateManager.SetActionsQueueState();
            }

            // The decrease happens on every call not blocked by changingAstreaState, including the
            // one that queues the change.
            unitEffects.IsEffectActiveAndDecreaseEffect(this, 1);
            if (finalEffectAmount == 1)//si el segundo paso fue activado
            {
                unitEffects.IsEffectActiveGetEffectInstance(this).PlayBlinkingFeedback();
            }

            return effectAmount;
        }

        private IEnumerator ChangeAstreaStateAfterActivatingHerDice(GameObject effectOwner, UnitEffects unitEffects)
        {
            yield return InvokeAlternatives.WaitForFrames(3);

            // After three frames, the swap runs only if the owner is still active in the
            // hierarchy.
            if (effectOwner.activeInHierarchy)
            {
                SpawnVFX(GetVFXOwnerPosition(effectOwner), 5);
                if (IsVFXEnabled())
                {
                    PlayEffectActivationSFX();
                }

                CorruptedAnimalActivation corruptedAnimalActivation = effectOwner.GetComponent<CorruptedAnimalActivation>();

                CorruptedAnimalInitializer corruptedAnimalInitializer = effectOwner.GetComponent<CorruptedAnimalInitializer>();

                Dice newDice = null;

                SpriteControl spriteControl = effectOwner.GetComponent<SpriteControl>();

                // actualIndex selects the difficulty entry in both assets' lists, so each needs an
                // entry at that index with at least two starting effects.
                int actualIndex = astreaLevel.GetDifficultyLevelModifyEnemiesHighestIndex();

                StartingEffect stateOneAstreaStartingEffect = stateOneAstreaCorruptedAnimalData.StartingEffectsList[actualIndex].startingEffects[1];
                Dice stateOneAstreaDice = stateOneAstreaCorruptedAnimalData.DiceList[actualIndex];

                StartingEffect stateTwoAstreaStartingEffect = stateTwoAstreaCorruptedAnimalData.StartingEffectsList[actualIndex].startingEffects[1];
                Dice stateTwoAstreaDice = stateTwoAstreaCorruptedAnimalData.DiceList[actualIndex];

                // State one to two removes the state-one starting effect and adds the state-two
                // one. It also switches to the state-two dice and over-corruption data, then plays
                // Skill1 followed by a looping Idle1. The else branch does the reverse with Skill
                // and Idle.
                if (stateOne)
                {
                    unitEffects.RemoveEffect(stateOneAstreaStartingEffect.Effect);
                    unitEffects.AddEffect(stateTwoAstreaStartingEffect.Effect, stateTwoAstreaStartingEffect.EffectAmount, true, true);

                    newDice = stateTwoAstreaDice;
                    corruptedAnimalInitializer.CorruptedAnimalOverCorruption.Initialize(stateTwoAstreaCorruptedAnimalData);
                    spriteControl.PlayAnimationForced(AnimationType.Skill1, AnimationChangeType.StayInTheNewAnimationNotLooping, () =>
                    {
                        spriteControl.PlayAnimationForced(AnimationType.Idle1, AnimationChangeType.StayInTheNewAnimationLooping);
                    });
                }
                else
                {
                    unitEffects.RemoveEffect(stateTwoAstreaStartingEffect.Effect);
                    unitEffects.AddEffect(stateOneAstreaStartingEffect.Effect, stateOneAstreaStartingEffect.EffectAmount, true, true);

                    newDice = stateOneAstreaDice;
                    corruptedAnimalInitializer.CorruptedAnimalOverCorruption.Initialize(stateOneAstreaCorruptedAnimalData);
                    spriteControl.PlayAnimationForced(AnimationType.Skill, AnimationChangeType.StayInTheNewAnimationNotLooping, () =>
                    {
                        spriteControl.PlayAnimationForced(AnimationType.Idle, AnimationChangeType.StayInTheNewAnimationLooping);
                    });
                }
                // The list is fetched before the new dice is set up. After instances still Rolling
                // are filtered out, any that remain are passed to RerollAction with REARM.
                List<DiceInstance> diceInstances = corruptedAnimalActivation.GetDiceInstancesToRoll();
                corruptedAnimalActivation.InitializeWithoutStoreDiceWithoutResettingEmpowerAndHideDiceface(newDice);
                corruptedAnimalActivation.UpdateActionValueModifier();
                corruptedAnimalActivation.UpdateDiceInstances();

                diceInstances.RemoveAll(item => item.DiceState == DiceState.Rolling);

                if (diceInstances.Count > 0)//tengo que rolear los nuevos dados
                {
                    ReferenceSingleton<AssetsReference>.Instance.RerollAction.ExternalCast(diceInstances, RollDiceActionType.REARM, null);
                }

                // The state flips only after the swap. Removing this effect goes through
                // RemoveEffect below, which re-adds it at startingAmount, so the countdown
                // restarts. changingAstreaState is cleared last so no decrement lands during the
                // swap.
                stateOne = !stateOne;
                yield return InvokeAlternatives.WaitForFrames(3);
                unitEffects.RemoveEffect(this, false);
                changingAstreaState = false;

            }
        }

        /// <summary>
        /// Re-adds this effect at startingAmount instead of letting it go, so the effect persists
        /// with a full counter.
        /// </summary>
        public override void RemoveEffect(int effectAmount, GameObject effectOwner)
        {
            effectOwner.GetComponent<UnitEffects>().AddEffect(this, startingAmount, true, false);
        }
    }
}
