/*
 * Lets the gamepad cycle a highlight through the rune instances and the heart shown in the heart
 * preview. Initialize builds the list and branches on whether the game is in its choose-action
 * state: there it blocks that state's input, otherwise it tells the upper HUD the preview is open.
 * DisableHeartPreviewPanelJoystickInput undoes the same branch. Initialize enables the component
 * and Disable turns it off again, which starts and stops Update.
 */
using Astrea.BattleActions;
using GalreNia.Events;
using NaughtyAttributes;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    public class HeartPreviewPanelJoystickInput : BaseJoystickInput
    {
        [SerializeField]
        private VoidEvent OnHideHeartsPreview;

        [SerializeField]
        private GalreNia.Variables.ZoomableInstanceReference heartPreviewHeartZoomableInstanceReference;

        /// <summary>
        /// Rebuilt on each Initialize: the non-null runes in order, then the heart as the last
        /// entry.
        /// </summary>
        private List<ZoomableInstance> zoomableInstances = new List<ZoomableInstance>();

        [ShowNonSerializedField]
        private int currentZoomableInstanceIndex;
        protected override ZoomableInstance GetCurrentZoomableInstance() { return zoomableInstances[currentZoomableInstanceIndex]; }

        private bool isOnBattle { get { return ReferenceSingleton<GameStateManager>.Instance.IsOnChooseActionState; } }

        public void Initialize(List<RuneInstance> runeInstances)
        {
            zoomableInstances.Clear();

            for (int i = 0; i < runeInstances.Count; i++)
            {
                // Null slots are skipped, so list positions need not match rune indices.
                if (runeInstances[i] != null)
                {
                    zoomableInstances.Add(runeInstances[i]);
                }
            }

            zoomableInstances.Add(heartPreviewHeartZoomableInstanceReference.Value);

            if (isOnBattle)
            {
                ReferenceSingleton<GameStateManager>.Instance.SetDisableCurrentStateInput(true);
            }
			else
            {
                inputManager.UpperHUDJoystickInput.SetHeartPreviewOn(true);
            }

			// Focus always starts on the first rune, or on the heart when there are no runes.
			currentZoomableInstanceIndex = 0;
            CurrentZoomableInstanceOnMouseOverExit(true);
            enabled = true;
        }

        public override void OnAfterOptionPressed()
        {
            CurrentZoomableInstanceOnMouseOverExit(false);
        }

        public override void OnAfterResumePressed()
        {
            CurrentZoomableInstanceOnMouseOverExit(true);
        }

        private void Update()
        {
            if (inputManager.IsPauseOrIsJoystickNotBeingUsed()) { return; }

            DicePreviewOffInput();
        }

        private void DicePreviewOffInput()
        {
            if (inputManager.GetCancelButtonUp())
            {
                if(!isOnBattle)
                {
                    inputManager.UpperHUDJoystickInput.SetDicePoolPanelOn(false);
                    inputManager.UpperHUDJoystickInput.GetCurrentZoomableInstanceUpperHUD().OnMouseOver();
                }

                DisableHeartPreviewPanelJoystickInput();
            }
            else if (inputManager.GetHorizontalAxisLeft() == true)
            {
                CurrentZoomableInstanceOnMouseOverExit(false);
                currentZoomableInstanceIndex++;

                if (currentZoomableInstanceIndex == zoomableInstances.Count)
                {
                    currentZoomableInstanceIndex = 0;
                }

                CurrentZoomableInstanceOnMouseOverExit(true);
            }
            else if (inputManager.GetHorizontalAxisRight() == true)
            {
                CurrentZoomableInstanceOnMouseOverExit(false);
                currentZoomableInstanceIndex--;

                // Right moves backward; from 0 it wraps to the heart at Count - 1.
                if (currentZoomableInstanceIndex == -1)
                {
                    currentZoomableInstanceIndex = zoomableInstances.Count - 1;
                }
                CurrentZoomableInstanceOnMouseOverExit(true);
            }
        }

        public void DisableHeartPreviewPanelJoystickInput()
        {
            if(isOnBattle)
            {
                // In battle, the input manager's own current instance gets its hover back before
                // this panel's highlight is cleared.
                inputManager.CurrentZoomableInstance.OnMouseOver();
            }

            OnHideHeartsPreview.Raise();
            CurrentZoomableInstanceOnMouseOverExit(false);

            if (isOnBattle)
            {
                ReferenceSingleton<GameStateManager>.Instance.SetDisableCurrentStateInput(false);
            }

            inputManager.UpperHUDJoystickInput.SetHeartPreviewOn(false);

			// Stops Update, so no further cancel or axis input reaches this panel until the next
			// Initialize.
			enabled = false;
        }
    }
}
