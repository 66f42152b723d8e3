/*
 * Turns matching action faces into purify faces with value 1. Whether a face matches depends on
 * interactWithCorruptAction: corrupt faces when it is set, purify faces otherwise. Cast collects
 * the dice: the already chosen ones, or the whole hand when none were chosen, plus enemy and
 * companion dice when UseOnEnemiesAndCompanions is set. DefaultCast blocks interaction, rewrites
 * the faces, and then spawns particles and refreshes the changed dice, either at once or after
 * vfxDelay. It also spawns a second effect at the player, plays SFX, and ends the action,
 * deferring the end by vfxDelay when the delay is enabled. chooseDice changes the timing: with it,
 * dice returning to the tray are refreshed together after the delay instead of one by one.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using System;

namespace Astrea.BattleActions {
    [CreateAssetMenu(fileName = "CosmicWisdomAction", menuName = "Data/Battle/Battle Actions/Moonie/CosmicWisdom Action")]
    public class CosmicWisdomAction : ChooseCorruptPurifyDieAction
    {
        [Header("Action Specifics")]
        [SerializeField] private PurifyAction purifyAction;
        [SerializeField] private bool enableVFXDelay;
        [ShowIf("enableVFXDelay")][SerializeField] private float vfxDelay;
        [SerializeField] private bool enableSecondVFXDelay;
        [ShowIf("enableSecondVFXDelay")][SerializeField] private float secondVfxDelay;
        /// <summary>
        /// With chooseDice, dice sent back to the tray animate without a per-die refresh, and the
        /// refresh is done for the whole list in the delayed callback.
        /// </summary>
        [SerializeField] private bool chooseDice;

        public PurifyAction PurifyAction => purifyAction;

        public override void Cast(GameObject source)
        {
            // An empty list means nothing was chosen, so the hand, and optionally enemy and
            // companion dice, are gathered and nothing goes back to the tray.
            if (diceList.Count == 0)
            {
                for (int i = 0; i < ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount(); i++)
                    diceList.Add(ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInstanceFromHand(i));
                if (UseOnEnemiesAndCompanions)
                {
                    diceList.AddRange(currentCorruptedAnimals.GetEnemiesDiceInstances());
                    diceList.AddRange(currentCompanions.GetSentinelsDiceInstances());
                }
                DefaultCast(false);
            }
            else
            {
                DefaultCast(true);
            }
        }

        private void DefaultCast(bool goBackToDiceTray)
        {
            // Interaction is blocked first, because the refreshes and the end of the action may
            // fire later through delayed callbacks.
            ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();
            for (int i = 0; i < diceList.Count; i++)
            {
                bool toSpawn = false;
                DiceInstance diceInstance = diceList[i];
                // The first and second faces are checked separately, so a die may have one, both
                // or neither replaced.
                if (IsCorruptPurifyAction(diceInstance.ActionFace.BattleAction))
                {
                    diceInstance.ActionFace.ActionValue = 1;
                    diceInstance.ActionFace.BattleAction = purifyAction;
                    toSpawn = true;
                }

                if (diceInstance.ActionFace.EnableSecondAction && IsCorruptPurifyAction(diceInstance.ActionFace.SecondBattleAction))
                {
                    diceInstance.ActionFace.SecondActionValue = 1;
                    diceInstance.ActionFace.SecondBattleAction = purifyAction;
                    toSpawn = true;
                }

                // Only dice with at least one rewritten face get particles or a refresh in this
                // loop.
                if (toSpawn)
                {
                    // The per-die delay is used only without chooseDice; with chooseDice the call
                    // is immediate, and when dice return to the tray it only starts their
                    // animation.
                    if (enableVFXDelay && !chooseDice)
                    {
                        int handIndex = i;
                        ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.Invoke(vfxDelay, () => {
                            // The closure captures a per-iteration copy of the index, so each die
                            // keeps its own hand position when the delay elapses.
                            SpawnVFXAndUpdateDiceInstance(goBackToDiceTray, handIndex, diceInstance);
                        });
                    }
                    else
                    {
                        SpawnVFXAndUpdateDiceInstance(goBackToDiceTray, i, diceInstance);
                    }
                }
            }

            // The second effect's timing is set apart from the per-die delay.
            if (enableSecondVFXDelay)
            {
                ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.Invoke(secondVfxDelay, () => {
                    SpawnSecondVFXOnPlayerPosition();
                });
            }
            else
            {
                SpawnSecondVFXOnPlayerPosition();
            }
            if (IsVFXEnabled()) PlaySFX();

            // With the delay enabled, the end of the action is also deferred by vfxDelay, so it is
            // not ended before that delay has elapsed.
            if (enableVFXDelay)
            {
                // Hand positions are updated before the delay starts.
                if (chooseDice)
                    ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.UpdateDiceInHandPosition();
                ReferenceSingleton<GalreNia.CoroutineHandler>.Instance.Invoke(vfxDelay, () => {
                    if (chooseDice)
                    {
                        // This goes through every die in diceList, not only the dice whose faces
                        // were rewritten.
                        for (int i = 0; i < diceList.Count; i++)
                            SpawnVFXAndUpdateDiceInstance(diceList[i]);
                        EndOfActionAndReset(goBackToDiceTray);
                    }
                    else
                    {
                        EndOfActionAndReset(goBackToDiceTray);
                    }
                });
            }
            else
            {
                EndOfActionAndReset(goBackToDiceTray);
            }
        }

        /// <summary>
        /// For example, with interactWithCorruptAction unset, a face casting PurifyAction matches
        /// and is set again to the configured purify action with value 1.
        /// </summary>
        private bool IsCorruptPurifyAction(BattleAction battleAction)
        {
            if (interactWithCorruptAction)
                return battleAction is CorruptAction;
            return battleAction is PurifyAction;
        }

        /// <summary>
        /// There are three cases: not going back refreshes at once; going back with chooseDice only
        /// animates; going back without chooseDice refreshes when the return animation calls back.
        /// </summary>
        private void SpawnVFXAndUpdateDiceInstance(bool goBackToDiceTray, int i, DiceInstance diceInstance)
        {
            if (goBackToDiceTray)
            {
                if (chooseDice)
                    SetDiceInstanceGoBackToOriginalPositionAnimation(goBackToDiceTray, i, diceInstance, null, true);
                else
                    SetDiceInstanceGoBackToOriginalPositionAnimation(goBackToDiceTray, i, diceInstance, () => {
                        SpawnVFXAndUpdateDiceInstance(diceInstance);
                    });
            }
            else
            {
                SpawnVFXAndUpdateDiceInstance(diceInstance);
            }
        }

        private void SpawnVFXAndUpdateDiceInstance(DiceInstance diceInstance)
        {
            // The particle is attached only when VFX is enabled, but the modifier updates and the
            // face redraw run either way.
            if (IsVFXEnabled())
                GetVFX().GetComponent<ParticleFollower>().Initialize(diceInstance);
            diceInstance.ActionFace.UnlockActionModifiers();
            diceInstance.UpdateActionValueModifier();
            diceInstance.ActionFace.UpdateActionValueModifier();
            diceInstance.UpdateDiceFace(true);
        }

        /// <summary>
        /// EndAction takes the tray flag, and it runs before the shared state is reset.
        /// </summary>
        private void EndOfActionAndReset(bool goBackToDiceTray)
        {
            EndAction(goBackToDiceTray);
            ResetVariables();
        }
    }
}
