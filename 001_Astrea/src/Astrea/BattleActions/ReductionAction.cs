/*
 * Sets the value of corrupt actions on dice to finalValue, and turns the total reduction into
 * purification through targetToPurifyLogic. Cast and CastTarget choose the dice: the player's
 * selection with a tray return, or else all enemy dice or all hand dice. DefaultCast lowers each
 * corrupt value and adds up how much was removed. It removes the interaction's modifier and locks
 * the new values, then activates purification once in total, or once per die for the die's owner.
 */
using System.Collections.Generic;
using GalreNia;
using NaughtyAttributes;
using ReferenceScriptableObjects;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ReductionAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/Reduction Action")]
    public class ReductionAction : ChooseCorruptPurifyDieAction
    {
        [Header("Action Specifics")]
        [SerializeField] protected int finalValue;
        [SerializeField] protected BattleActionInteractionEnum battleActionInteractionEnum;
        [SerializeField] protected PurifyAction purifyAction;
        [SerializeField] protected OmenLogic targetToPurifyLogic;
        [SerializeField] private bool disablePurificationMultiplier;
        /// <summary>
        /// Multiplies the reduction before purification; disablePurificationMultiplier only hides
        /// this field in the inspector.
        /// </summary>
        [SerializeField, HideIf("disablePurificationMultiplier")] private int purificationMultiplier = 1;
        [SerializeField] private bool disablePurificationToPickedDice;
        /// <summary>
        /// When true, each die's reduction purifies that die's owner separately instead of going as
        /// one total to the target. disablePurificationToPickedDice only hides this field in the
        /// inspector.
        /// </summary>
        [SerializeField, HideIf("disablePurificationToPickedDice")] private bool purificationToPickedDice;
        [SerializeField] private bool allEnemyDice;

        public int FinalValue { get => finalValue; }
        public PurifyAction PurifyAction { get => purifyAction; }
        public int PurificationMultiplier { get => purificationMultiplier; }

        public override void Cast(GameObject source)
        {
            if (diceList.Count == 0)
            {
                // Uses only enemy dice and does not touch the hand.
                if (allEnemyDice)
                {
                    diceList.AddRange(ReferenceSingleton<AssetsReference>.Instance.CurrentCorruptedAnimals.GetEnemiesDiceInstances());
                    DefaultCast(false, null, source);
                }
                else
                {
                    //It will be a problem to get this dice before the dice instance are spawn, so a delay it's necessary
                    InvokeAlternatives.InvokeAfterFrame(ReferenceSingleton<CoroutineHandler>.Instance, delegate ()
                    {
                        int diceInHandAmount = ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount();
                        for (int i = 0; i < diceInHandAmount; i++)
                        {
                            diceList.Add(ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInstanceFromHand(i));
                        }
                        DefaultCast(false, null, source);
                    });
                }
            }
            else
            {
                DefaultCast(true, null, source);
            }
        }

        /// <summary>
        /// Same as Cast without the enemy-dice option or the one-frame delay, and it passes target
        /// on so the total purification can go to it.
        /// </summary>
        public override void CastTarget(GameObject target, GameObject source)
        {
            if (diceList.Count == 0)
            {
                int diceInHandAmount = ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount();
                for (int i = 0; i < diceInHandAmount; i++)
                {
                    diceList.Add(ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInstanceFromHand(i));
                }
                DefaultCast(false, target, source);
            }
            else
            {
                DefaultCast(true, target, source);
            }
        }

        private void DefaultCast(bool goBackToDiceTray, GameObject target, GameObject source)
        {
            int corruptDifference = 0;
            for (int i = 0; i < diceList.Count; i++)
            {
                DiceInstance diceInstance = diceList[i];
                bool wasChanged = false;
                bool secondChanged = false;
                // Only non-negative values are reduced. Example: a modified value of 5 with
                // finalValue 1 adds 4; a modified value below finalValue adds a negative amount
                // and shrinks the total.
                if (diceInstance.ActionFace.BattleAction is CorruptAction && diceInstance.ActionFace.ActionValue >= 0)
                {
                    corruptDifference += diceInstance.ActionFace.ModifiedActionValue - finalValue;
                    // The lock is released before writing and set again on the lines below, once
                    // the modifier has been removed.
                    diceInstance.ActionFace.SetActionModifierLock(false);
                    diceInstance.ActionFace.ActionValue = finalValue;
                    wasChanged = true;
                }
                if (diceInstance.ActionFace.EnableSecondAction && diceInstance.ActionFace.SecondBattleAction is CorruptAction && diceInstance.ActionFace.SecondActionValue >= 0)
                {
                    corruptDifference += diceInstance.ActionFace.SecondModifiedActionValue - finalValue;
                    diceInstance.ActionFace.SetSecondActionModifierLock(false);
                    diceInstance.ActionFace.SecondActionValue = finalValue;
                    secondChanged = true;
                }
                // Runs on every listed die, whether or not any value on it was changed.
                diceInstance.ActionFace.RemoveActionValueModifier(battleActionInteractionEnum);

                if (wasChanged)
                {
                    diceInstance.ActionFace.SetActionModifierLock(true);
                }

                if (secondChanged)
                {
                    diceInstance.ActionFace.SetSecondActionModifierLock(true);
                }

                if (wasChanged || secondChanged)
                {
                    if (IsVFXEnabled())
                        GetVFX(4).GetComponent<ParticleFollower>().Initialize(diceInstance);

                    diceInstance.UpdateDiceFace();

                    SetDiceInstanceGoBackToOriginalPositionAnimation(goBackToDiceTray, i, diceInstance);
                }
                // In per-die mode the difference is reset after each die, so each owner is
                // purified only for its own die.
                if (purificationToPickedDice)
                {
                    CheckPurification(corruptDifference, source, diceList[i].ActionOwner);
                    corruptDifference = 0;
                }
            }

            SpawnSecondVFXOnPlayerPosition(3);
            if (IsVFXEnabled()) PlaySFX();

            // Otherwise the sum over all dice goes to target, which is null when called from Cast.
            if (!purificationToPickedDice)
            {
                CheckPurification(corruptDifference, source, target);
            }

            // The action ends and the list is cleared only after purification has been activated.
            EndAction(goBackToDiceTray);
            ResetVariables();
        }

        void CheckPurification(int corruptDifference, GameObject source, GameObject target = null)
        {
            // A zero or negative total purifies nothing. Example: a difference of 4 with a
            // multiplier of 2 purifies 8.
            if (corruptDifference > 0)
            {
                targetToPurifyLogic.ActivateOmen(purifyAction, corruptDifference * purificationMultiplier, target, source);
            }
        }
    }
}
