/*
 * Shows the face-choice panel for a precision action over a die in play. ShowDiceFaceChoosePanel
 * stores the die, disables its action and outline, and lifts it upward along a curve. Once the
 * lift ends, it fills the preview, binds every face item to the action and hooks up joystick
 * choice. HideDiceFaceChoosePanel reverses this and returns the canvas to the pool after its fade.
 * The stored die is shared by every method, so Show must run before Hide or the hide/unhide
 * buttons.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class DicePreviewPrecisionActionCanvas : DicePreview
    {
        [Header("Dice Animation")]
        [SerializeField] private float upMovementAmount;
        [SerializeField] private float upMovementDuration;

        [Header("Components")]
        [SerializeField] private Canvas canvas;
        [SerializeField] private GameObject diceFaceChoosePanel;
        [SerializeField] private FadeCanvasGroup fadeCanvasGroup;
        [SerializeField] private FadeCanvasGroup dicePreviewPrecisionPanelFadeCanvasGroup;
        [SerializeField] private FadeCanvasGroup hideBackButtonFadeCanvasGroup;
        [SerializeField] private FadeCanvasGroup unhideBackButtonFadeCanvasGroup;

        /// <summary>
        /// Set only by ShowDiceFaceChoosePanel; the hide and toggle methods read it.
        /// </summary>
        private DiceInstance diceInstance;
        public DiceInstance DiceInstance { get { return diceInstance; } }


        public void ShowDiceFaceChoosePanel(DiceInstance diceInstance, BattleActions.PrecisionAction precisionAction)
        {
            this.diceInstance = diceInstance;

            canvas.enabled = true;
            diceInstance.ToggleActionEnabled(false);
            diceInstance.ToggleOutline(false);

            Vector3 startPosition = diceInstance.transform.position;
            // The target is an offset straight up from startPosition.
            Vector3 targetPosition = startPosition + Vector3.up * upMovementAmount;

            // The lift runs as a coroutine over upMovementDuration, lerping by the curve value v;
            // the completion callback builds the panel.
            StartCoroutine(CoroutineUtility.CurveRoutine(upMovementDuration, (t, v) =>
            {
                diceInstance.transform.position = Vector3.Lerp(startPosition, targetPosition, v);
            },
            () =>
            {
                void initializePanel()
                {
                    Populate(diceInstance.Dice);
                    // Every face item must be a DiceFaceInstance2DPrecisionAction, or the as cast
                    // yields null and Initialize throws.
                    diceFaceInstance2Ds.InteractThroughItems((diceFaceInstance2D) => { (diceFaceInstance2D as DiceFaceInstance2DPrecisionAction).Initialize(precisionAction); });
                    diceFaceChoosePanel.SetActive(true);
                    diceInstance.DiceVisuals.SetDicePreviewLayer();
                    // The joystick choice callback forwards the chosen face to OnDiceFaceChosen
                    // and returns true.
                    ReferenceSingleton<InputManager>.Instance.InitializeDicePreviewJoystickInput(true, this, false, (diceFaceInstance2D) => { (diceFaceInstance2D as DiceFaceInstance2DPrecisionAction).OnDiceFaceChosen(); return true; }, false, null, hideBackButtonFadeCanvasGroup.GetComponent<Button>(), unhideBackButtonFadeCanvasGroup.GetComponent<Button>());
                }
                this.InvokeAfterFrame(initializePanel);

                void setDiceInstance()
                {
                    diceInstance.transform.position = targetPosition;
                }
                // Sets the die to the exact target position again, deferred through
                // InvokeAfterMultipleFrames with 3, after the panel setup is queued.
                this.InvokeAfterMultipleFrames(3, setDiceInstance);
            }));

            // The fade-in starts at once, running alongside the lift rather than after it.
            fadeCanvasGroup.Fade(true);
        }

        public void HideDiceFaceChoosePanel()
        {
            void hidePanel()
            {
                // The canvas object goes back to the pool only when the fade-out completes.
                fadeCanvasGroup.Fade(false, () => ReferenceSingleton<PoolHandler>.Instance.StoreObject(gameObject));
                StoreDice3DSpawned();
                canvas.enabled = false;
                diceFaceChoosePanel.SetActive(false);
                // Re-enables the die action that ShowDiceFaceChoosePanel disabled.
                diceInstance.ToggleActionEnabled(true);
            }
            this.InvokeAfterFrame(hidePanel);
        }

        public void HideButtonPressed()
        {
            ToggleDicePreviewPanel(false);
        }

        public void UnhideButtonPressed()
        {
            ToggleDicePreviewPanel(true);
        }

        /// <summary>
        /// True rebuilds the preview and shows the die object; false stores the spawned 3D dice and
        /// hides the die object.
        /// </summary>
        private void ToggleDicePreviewPanel(bool value)
        {
            if (value)
            {
                Populate(diceInstance.Dice);
            }
            else
            {
                StoreDice3DSpawned();
            }
            dicePreviewPrecisionPanelFadeCanvasGroup.Fade(value);
            diceInstance.gameObject.SetActive(value);

            // With a joystick, the hide/unhide buttons are left as they are; only non-joystick
            // input swaps their fades.
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) { return; }

            hideBackButtonFadeCanvasGroup.Fade(value);
            unhideBackButtonFadeCanvasGroup.Fade(!value);
        }
    }
}
