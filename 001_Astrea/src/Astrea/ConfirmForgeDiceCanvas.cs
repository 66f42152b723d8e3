/*
 * Shows the confirmation panel for a forge choice, then either commits the choice or rolls it
 * back. OnDiceFaceToForgeChosen receives the list raised by a forge face tile: the original die at
 * index 0 and its forged copy at index 1. It stores that list, places the panel at the selected
 * tile and shows the reward face. It also hands joystick input to this panel. ConfirmButton raises
 * the confirm event with the same list, fades out and returns the object to the pool. CancelButton
 * raises the cancel event and restores dice-preview input. canChoose blocks a second choice until
 * one of the two buttons runs.
 */
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;

namespace Astrea
{
    public class ConfirmForgeDiceCanvas : ConfirmDestroyDuplicateForgeCanvas
    {
        [SerializeField] private VoidEvent OnCancelForge;
        [SerializeField] private ListDiceEvent OnDiceFaceToForgeConfirm;

        [SerializeField] private DiceFaceInstance2D diceFaceInstance;
        [SerializeField] private ForgeDiceRewardReference forgeDiceRewardReference;
        [SerializeField] private RectTransform transformPanel;

        [Header("Reference")]
        [SerializeField] private TransformReference selectedTransformReference;

        [Header("Forge Animation")]
        [SerializeField] private FloatReference delayToHideDicePanel;

        private bool canChoose = true;
        private List<Dice> dice;

        private Dice oldDice;
        private Dice newDice;

        /// <summary>
        /// Input is restored before raising cancel, so face tiles listening to OnCancelForge revert
        /// while preview input is already active again.
        /// </summary>
        public override void CancelButton()
        {
            inputManager.ToggleUpdateDicePreviewJoystickInput(true, true);
            OnCancelForge.Raise();
            canChoose = true;
            base.CancelButton();
        }

        public override void ConfirmButton()
        {
            inputManager.DisableDicePreviewJoystickInput(true);
            // Turning off all dice-panel input is deferred by delayToHideDicePanel seconds, so it
            // lines up with the panel hiding.
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance,delayToHideDicePanel.Value, () =>
            {
                ReferenceSingleton<InputManager>.Instance.
                    DisableAllDicePanelJoystickInput(true);
            });
            OnDiceFaceToForgeConfirm.Raise(dice);
            canChoose = true;
            // The object is stored back in the pool only in the fade-out callback, so the fade can
            // finish first.
            fadeCanvasGroup.Fade(false, () =>
            {
                ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
            });
        }

        /// <summary>
        /// The list must hold at least two entries, or the index-1 read throws.
        /// </summary>
        public void OnDiceFaceToForgeChosen(List<Dice> dice)
        {
            // Repeated chosen events while a confirmation is open are ignored. Only confirm or
            // cancel re-arms this.
            if (!canChoose)
            {
                return;
            }
            canChoose = false;
            this.dice = dice;
            fadeCanvasGroup.Fade(true);

            // Only x and y follow the chosen tile; z is forced to -5.
            Vector3 pos = new Vector3(selectedTransformReference.value.position.x, selectedTransformReference.value.position.y, -5f);
            transformPanel.position = pos;

            oldDice = this.dice[0];

            newDice = this.dice[1];

            // The preview shows the forge reward's face, not a face read from the received dice.
            diceFaceInstance.Initialize(null, forgeDiceRewardReference.Value.DiceFace, CompendiumItemState.Discovered);
            ReferenceSingleton<InputManager>.Instance.InitializeConfirmDestroyDuplicateForgeRewardJoystickInput(this);
        }

        /// <summary>
        /// Only pools the panel. Unlike the buttons, it leaves canChoose and input untouched.
        /// </summary>
        public void OnBackForgeDicePanelButtonPressed()
        {
            ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject);
        }
    }
}
