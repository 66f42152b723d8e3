/*
 * Enhances a rolled die by writing a computed value into its first action, its second action or
 * both. Each change goes to the live face on the die instance and to the matching face of a fresh
 * copy of its original die. Each Enhance override makes the copy, gets the value from FinalValue,
 * calls ModifyFirstAction and/or ModifySecondAction, and ends in
 * KeepChangedAndUpdateActionValueModifier, which hands the finished copy to the dice pool as
 * forged. The delayed second sound plays only if some die in the list is still in play.
 */
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "BrightEnhancementAction", menuName = "Data/Battle/Battle Actions/Moonie/BrightEnhancement Action")]
    public class BrightEnhancementAction : EnhanceAction
    {
        /// <summary>
        /// Receives the edited copy through DiceForged at the end of every enhancement; left null,
        /// that final call throws.
        /// </summary>
        [SerializeField] private PlayerDiceInventoryData allDicePool = null;
        /// <summary>
        /// Seconds PlaySecondSFXWithDelay waits before it checks the dice and plays the second
        /// sound.
        /// </summary>
        [SerializeField] private float secondSFXDelay = 0;

        /// <summary>
        /// Only the first action takes the new value. When the rolled face enables a second action,
        /// the local helper copies that action and its value into their New fields on both faces,
        /// so the second action is carried over unchanged.
        /// </summary>
        protected override void EnhanceFirstAction(DiceInstance diceInstance)
        {
            void ChangeDieFace(ActionFace actionFace)
            {
                actionFace.NewSecondBattleAction = actionFace.SecondBattleAction;
                actionFace.NewSecondActionValue = actionFace.SecondActionValue;
            }

            // Faces of this copy are addressed by RolledDiceFaceIndex and edited alongside the
            // instance's live ActionFace.
            Dice newOriginalDice = (diceInstance.OriginalDice).InstantiateScriptableObjectTryingToCopyDiceFacesModded();

            int finalValue = FinalValue(diceInstance);
            ModifyFirstAction(diceInstance, finalValue, newOriginalDice);

            // The check reads the instance's face, and the copy's face is synced under that same
            // check.
            if(diceInstance.ActionFace.EnableSecondAction)
            {
                ChangeDieFace(diceInstance.ActionFace);
                ChangeDieFace(newOriginalDice.GetDiceFaces(false)[diceInstance.RolledDiceFaceIndex]);
            }

            KeepChangedAndUpdateActionValueModifier(diceInstance, newOriginalDice);
        }

        /// <summary>
        /// Mirrors EnhanceFirstAction: the second action takes the value, and the first action and
        /// its value are copied into their New fields on both faces. Unlike the first-action case,
        /// this has no EnableSecondAction check.
        /// </summary>
        protected override void EnhanceSecondAction(DiceInstance diceInstance)
        {
            void ChangeDieFace(ActionFace actionFace)
            {
                actionFace.NewBattleAction = actionFace.BattleAction;
                actionFace.NewActionValue = actionFace.ActionValue;
            }

            Dice newOriginalDice = (diceInstance.OriginalDice).InstantiateScriptableObjectTryingToCopyDiceFacesModded();

            int finalValue = FinalValue(diceInstance);
            ModifySecondAction(diceInstance, finalValue, newOriginalDice);

            ChangeDieFace(diceInstance.ActionFace);
            ChangeDieFace(newOriginalDice.GetDiceFaces(false)[diceInstance.RolledDiceFaceIndex]);

            KeepChangedAndUpdateActionValueModifier(diceInstance, newOriginalDice);
        }

        /// <summary>
        /// Both actions take the same value; for example, a FinalValue of 5 sets ActionValue and
        /// SecondActionValue to 5 on both faces.
        /// </summary>
        protected override void EnhanceBothActions(DiceInstance diceInstance)
        {
            Dice newOriginalDice = (diceInstance.OriginalDice).InstantiateScriptableObjectTryingToCopyDiceFacesModded();

            int finalValue = FinalValue(diceInstance);
            ModifyFirstAction(diceInstance, finalValue, newOriginalDice);
            ModifySecondAction(diceInstance, finalValue, newOriginalDice);

            KeepChangedAndUpdateActionValueModifier(diceInstance, newOriginalDice);
        }

        /// <summary>
        /// Writes the instance's face first and then the copy's rolled face. The action is read
        /// from diceInstance.ActionFace each time, so the first call writes it back to itself and
        /// the second carries it onto the copy. The New fields are set equal to the base fields so
        /// both agree.
        /// </summary>
        private void ModifyFirstAction(DiceInstance diceInstance, int finalValue, Dice newOriginalDice)
        {
            void ChangeDieFace(ActionFace actionFace)
            {
                actionFace.BattleAction = diceInstance.ActionFace.BattleAction;
                actionFace.NewBattleAction = actionFace.BattleAction;
                actionFace.ActionValue = finalValue;
                actionFace.NewActionValue = finalValue;
            }

            ChangeDieFace(diceInstance.ActionFace);
            ChangeDieFace(newOriginalDice.GetDiceFaces(false)[diceInstance.RolledDiceFaceIndex]);
        }

        private void ModifySecondAction(DiceInstance diceInstance, int finalValue, Dice newOriginalDice)
        {
            void ChangeDieFace(ActionFace actionFace)
            {
                actionFace.SecondBattleAction = diceInstance.ActionFace.SecondBattleAction;
                actionFace.NewSecondBattleAction = actionFace.SecondBattleAction;
                actionFace.SecondActionValue = finalValue;
                actionFace.NewSecondActionValue = finalValue;
            }

            ChangeDieFace(diceInstance.ActionFace);
            ChangeDieFace(newOriginalDice.GetDiceFaces(false)[diceInstance.RolledDiceFaceIndex]);
        }

        /// <summary>
        /// Runs after the Modify steps: it marks both faces KeepChanges, recalculates the instance
        /// face's modifier from the new values, and only then passes the instance and the edited
        /// copy to DiceForged.
        /// </summary>
        private void KeepChangedAndUpdateActionValueModifier(DiceInstance diceInstance, Dice newOriginalDice)
        {
            diceInstance.ActionFace.KeepChanges = true;
            newOriginalDice.GetDiceFaces(false)[diceInstance.RolledDiceFaceIndex].KeepChanges = true;

            diceInstance.ActionFace.UpdateActionValueModifier();

            allDicePool.DiceForged(diceInstance, newOriginalDice);
        }

        /// <summary>
        /// The list is read when the delay ends, not when this is called. An empty list, or one
        /// where every die is discarding or inactive in the hierarchy, plays nothing.
        /// </summary>
        protected override void PlaySecondSFXWithDelay(List<DiceInstance> diceList)
        {
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, secondSFXDelay,
                delegate
                {
                    bool canPlaySFX = false;
                    for (int i = 0; i < diceList.Count; i++)
                    {
                        if(!diceList[i].Discarding && diceList[i].gameObject.activeInHierarchy)
                        {
                            canPlaySFX = true;
                            break;
                        }
                    }

                    if(canPlaySFX)
                        PlaySecondSFX();
                });
        }
    }
}
