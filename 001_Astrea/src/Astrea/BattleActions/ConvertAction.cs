/*
 * Turns corrupt dice actions into their purify counterparts by looking up, in battleActionsList,
 * an action whose name has the corrupt wording swapped. With nothing selected, Cast gathers every
 * hand die that passes CheckInteraction, and optionally enemy and companion dice too. It then
 * converts them without a tray return; with a selection, it converts the selection and returns
 * those dice to the tray. DefaultCast swaps the actions, counts the conversions and spawns VFX,
 * optionally after a delay. EndOfActionActivateEffectsOmensAndReset then ends the action, feeds
 * the count to the sigil effect, fires the convert omens with diceList and clears the list.
 */
using System;
using GalreNia;
using GalreNia.Variables;
using NaughtyAttributes;
using ReferenceScriptableObjects;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ConvertAction", menuName = "Data/Battle/Battle Actions/Moonie/Convert Action")]
    public class ConvertAction : ChooseCorruptPurifyDieAction
    {
        [Header("Action Specifics")]
        [SerializeField] private BattleActionsList battleActionsList;
        [SerializeField] private TwilightSigilEffect twilightSigilEffect;
        /// <summary>
        /// When nothing is selected, also pulls in the basic and boost dice of active corrupted
        /// animals and companions.
        /// </summary>
        [SerializeField] private bool convertEverything;
        /// <summary>
        /// Shows or hides the first child of each convert VFX.
        /// </summary>
        [SerializeField] private bool manipulate;
        [SerializeField] private bool enableConvertDelay;
        /// <summary>
        /// Delay in seconds, used both for each die's VFX and for the end-of-action step.
        /// </summary>
        [SerializeField, ShowIf("enableConvertDelay")] private float convertDelay;

        public override void Cast(GameObject source)
        {
            // An empty selection means the action picks its own targets instead of using dice the
            // player chose.
            if (diceList.Count == 0)
            {
                //Convert selected dice.
                int diceInHandAmount = ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount();
                for (int i = 0; i < diceInHandAmount; i++)
                {
                    DiceInstance diceInstance = ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInstanceFromHand(i);
                    if (CheckInteraction(diceInstance)) diceList.Add(diceInstance);
                }

                //Convert everything, if its selected.
                if (convertEverything)
                {
                    //Corrupt animals
                    for (int i = 0; i < currentCorruptedAnimals.activeCorruptedAnimals.Count; i++)
                    {
                        CorruptedAnimalActivation corruptedAnimalActivation = currentCorruptedAnimals.activeCorruptedAnimals[i].GetComponent<CorruptedAnimalActivation>();

                        //Dice Instances
                        if (corruptedAnimalActivation.BasicDiceSpawned)
                        {
                            //Basic
                            DiceInstance basicDiceInstance = corruptedAnimalActivation.BasicDiceInstance;
                            if (CheckInteraction(basicDiceInstance)) diceList.Add(basicDiceInstance);

                            //Boost
                            if (corruptedAnimalActivation.IsBoosted)
                            {
                                DiceInstance boostDiceInstance = corruptedAnimalActivation.BoostDiceInstance;
                                if (CheckInteraction(boostDiceInstance)) diceList.Add(boostDiceInstance);
                            }
                        }
                    }

                    //Companions
                    for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
                    {
                        CompanionAbility companionAbility = currentCompanions.ActiveCompanions[i].GetComponent<CompanionAbility>();

                        //Basic
                        DiceInstance basicDiceInstance = companionAbility.BasicDiceInstance;
                        if (CheckInteraction(basicDiceInstance)) diceList.Add(basicDiceInstance);

                        //Boost
                        if (companionAbility.IsBoosted)
                        {
                            DiceInstance boostDiceInstance = companionAbility.BoostDiceInstance;
                            if (CheckInteraction(boostDiceInstance)) diceList.Add(boostDiceInstance);
                        }
                    }
                }
                // Automatically gathered dice were never lifted from the tray, so none go back.
                DefaultCast(false);
            }
            else
            {
                DefaultCast(true);
            }
        }

        private void DefaultCast(bool goBackToDiceTray)
        {
            ReferenceSingleton<GameStateManager>.Instance.SetNoInteractionState();
            int diceConvertedAmount = 0;
            //Changing dices values and setting particles.
            for (int i = 0; i < diceList.Count; i++)
            {
                DiceInstance diceInstance = diceList[i];
                bool setDice = false;
                bool firstAction = false;
                bool secondAction = false;
                // A die whose first and second actions are both corrupt adds 2 to
                // diceConvertedAmount, but only 1 to the run's converted-dice total on the line
                // below.
                if (diceInstance.ActionFace.BattleAction is CorruptAction)
                {
                    setDice = true;
                    diceConvertedAmount++;
                    firstAction = true;
                }

                //Diamond Plaque - Second Action
                if (diceInstance.ActionFace.EnableSecondAction && diceInstance.ActionFace.SecondBattleAction is CorruptAction)
                {
                    diceConvertedAmount++;
                    setDice = true;
                    secondAction = true;
                }

                if (setDice)
                {
                    ConvertFirstSecondAction(diceInstance, firstAction, secondAction);
                    ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.AddConvertedDiceAmount(1);
                    diceInstance.UpdateActionValueModifier();
                    // The loop variable i is one variable shared by every delegate, so a
                    // per-iteration copy keeps the delayed call's index correct. The index is the
                    // die's position in diceList, so the index-0 callback only runs if the first
                    // listed die is converted.
                    int index = i;
                    if (enableConvertDelay)
                    {
                        InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, convertDelay, delegate () { SpawnVFXAndUpdateDiceInstance(goBackToDiceTray, index, diceInstance); });
                    }
                    else
                    {
                        SpawnVFXAndUpdateDiceInstance(goBackToDiceTray, index, diceInstance);
                    }
                }
            }
            PlaySFX();

            SpawnSecondVFXOnPlayerPosition(6);
            if (enableConvertDelay)
            {
                // The sigil effect and the omens run after the same delay as the per-die VFX.
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, convertDelay, delegate () { EndOfActionActivateEffectsOmensAndReset(goBackToDiceTray, diceConvertedAmount); });
            }
            else
            {
                EndOfActionActivateEffectsOmensAndReset(goBackToDiceTray, diceConvertedAmount);
            }
        }

        private void SpawnVFXAndUpdateDiceInstance(bool goBackToDiceTray, int i, DiceInstance diceInstance)
        {
            if (goBackToDiceTray)
            {
                // With a tray return, the VFX and the face refresh wait until the die's return
                // animation finishes.
                SetDiceInstanceGoBackToOriginalPositionAnimation(goBackToDiceTray, i, diceInstance, delegate () { SpawnVFXAndUpdateDiceInstance(diceInstance); });
            }
            else
            {
                SpawnVFXAndUpdateDiceInstance(diceInstance);
            }
        }

        private void SpawnVFXAndUpdateDiceInstance(DiceInstance diceInstance)
        {
            if (IsVFXEnabled())
            {
                GameObject vfx = GetVFX(4);
                vfx.transform.GetFirstChild().gameObject.SetActive(manipulate);
                vfx.GetComponent<ParticleFollower>().Initialize(diceInstance);
            }
            // The face's modifier is recalculated before the die face is redrawn, so the display
            // shows the converted action's value.
            diceInstance.ActionFace.UpdateActionValueModifier();
            diceInstance.UpdateDiceFace();
        }

        private void EndOfActionActivateEffectsOmensAndReset(bool goBackToDiceTray, int diceConvertedAmount)
        {
            EndAction(goBackToDiceTray);
            twilightSigilEffect.Activate(diceConvertedAmount);
            // The omens get diceList before ResetVariables clears it.
            ReferenceSingleton<MoonieOmensHandler>.Instance.ActivateConvertOmens(diceList);
            ResetVariables();
        }

        /// <summary>
        /// For each converted slot, the modifier lock is released and the value is folded into the
        /// modified value before the action is swapped.
        /// </summary>
        protected virtual void ConvertFirstSecondAction(DiceInstance diceInstance, bool firstAction, bool secondAction)
        {
            if (firstAction)
            {
                diceInstance.ActionFace.SetActionModifierLock(false);
                diceInstance.ActionFace.TurnActionValueIntoModifiedActionValueAndReset();
                diceInstance.ActionFace.BattleAction = GetConvertedBattleAction(diceInstance.ActionFace.BattleAction);
            }
            if (secondAction)
            {
                diceInstance.ActionFace.SetSecondActionModifierLock(false);
                diceInstance.ActionFace.TurnSecondActionValueIntoModifiedActionValueAndReset();
                diceInstance.ActionFace.SecondBattleAction = GetConvertedBattleAction(diceInstance.ActionFace.SecondBattleAction);
            }
        }

        /// <summary>
        /// Examples: "CorruptionSourceCorruptX" loses its prefix, becomes "PurifyX" and gets the
        /// prefix back as "CorruptionSourcePurifyX". The prefix is removed first because replacing
        /// "Corrupt" in it would give "PurifyionSource". "CorruptedX" becomes "PurifiedX" and is
        /// checked before plain "Corrupt", which would give "PurifyedX". "CorruptX" becomes
        /// "PurifyX".
        /// </summary>
        public BattleAction GetConvertedBattleAction(BattleAction battleAction)
        {
            string battleActionString = "";

            //Convert Corruption Source
            if (battleAction.name.Contains("CorruptionSource"))
            {
                battleActionString = battleAction.name.Replace("CorruptionSource", ""); //Remove "CorruptionSource"
                battleActionString = battleActionString.Replace("Corrupt", "Purify"); //Name Swap
                battleActionString = "CorruptionSource" + battleActionString; //Reatach "CorruptionSource
                Debug.Log(battleActionString);
            }
            //Converting Corrupted Animal Dice.
            else if (battleAction.name.Contains("Corrupted"))
            {
                battleActionString = battleAction.name.Replace("Corrupted", "Purified");
            }
            else
            {
                battleActionString = battleAction.name.Replace("Corrupt", "Purify");
            }

            return battleActionsList.GetBattleAction(battleActionString);
        }

        /// <summary>
        /// Inverse of GetConvertedBattleAction, with the same prefix handling: "PurifiedX" becomes
        /// "CorruptedX" and "PurifyX" becomes "CorruptX".
        /// </summary>
        public BattleAction GetConvertedBattleActionReverse(BattleAction battleAction)
        {
            string battleActionString = "";

            //Convert Corruption Source
            if (battleAction.name.Contains("CorruptionSource"))
            {
                battleActionString = battleAction.name.Replace("CorruptionSource", ""); //Remove "CorruptionSource"
                battleActionString = battleActionString.Replace("Purify", "Corrupt"); //Name Swap
                battleActionString = "CorruptionSource" + battleActionString; //Reatach "CorruptionSource
                Debug.Log(battleActionString);
            }
            //Converting Companion Dice.
            else if (battleAction.name.Contains("Purified"))
            {
                battleActionString = battleAction.name.Replace("Purified", "Corrupted");
            }
            else
            {
                battleActionString = battleAction.name.Replace("Purify", "Corrupt");
            }

            return battleActionsList.GetBattleAction(battleActionString);
        }

        /// <summary>
        /// Used for particle VFXFollower Parameter.
        /// </summary>
        public void ConvertKickOmen()
        {
            // Converts whatever diceList holds at call time, without a tray return.
            DefaultCast(false);
        }
    }
}
