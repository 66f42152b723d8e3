/*
 * Controls the end-turn button during battle. When the hand's corruption check reports,
 * OnNoCorruptionOnPlayersHand chooses the outline material and shows the shader object. It also
 * sets the joystick shoulder glyphs, the choose-action state's end-turn flag and the button's
 * interactable state, all from one value. Every other state handler only hides the shader object.
 * A press disables the button, clears hover and joystick zoom, then moves the game state manager
 * to its end-player-turn state. Only OnNoCorruptionOnPlayersHand(true) makes the button
 * interactable again, so that call must follow before the next press can work.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Astrea
{
    public class EndTurnButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        #region Fields
        //VISUAL
        [Header("Outline Materials")]
        [SerializeField] private Material normalOutline;
        /// <summary>
        /// Applied when ending the turn is not available (value false); normalOutline is used when
        /// it is.
        /// </summary>
        [SerializeField] private Material mustUseOutline;

        [Header("Components")]
        [SerializeField] private Image buttonImage;
        [SerializeField] private MouseOverButtons mouseOverButtons;
        /// <summary>
        /// The Button property exposes this same component, so other code can read or change the
        /// Button that this class locks and unlocks.
        /// </summary>
        [SerializeField] private Button button; //// unity button, we need it for get all button methods 
        /// <summary>
        /// Only OnNoCorruptionOnPlayersHand activates this object. Each state-start handler and
        /// OnEndChooseActionState deactivate it.
        /// </summary>
        [SerializeField] private GameObject endTurnButtonShader;
        [SerializeField] private JoystickKeyboardGlyph endTurnLeftShoulderJoystickGlyph;
        [SerializeField] private JoystickKeyboardGlyph endTurnRightShoulderJoystickGlyph;
        [SerializeField] private GameStates.ChooseActionState chooseActionState;
        /// <summary>
        /// Start deactivates this fill image.
        /// </summary>
        [SerializeField] private Image skipConfirmFilling;

        //TOUCH
        [Header("Touch")]
        [SerializeField] private float speedTimeBySecond = 1f; //// animation speed time
        private bool isHolding = false;
        private bool enableOnEndTurnButtonPressed;
        #endregion

        #region GettersAndSetters
        public Button Button { get => button; }
        #endregion

        #region Public Methods
        public void OnNoCorruptionOnPlayersHand(bool value)
        {
            Debug.Log("EndTurnButton: OnNoCorruptionOnPlayersHand");
            endTurnButtonShader.SetActive(true);
            // Example: value true gives normalOutline and value false gives mustUseOutline.
            buttonImage.material = value ? normalOutline : mustUseOutline;

            //Unhighlight when tip text is written
            mouseOverButtons.ResetButton();

            // Keeps the choose-action state's end-turn flag equal to the interactable value set
            // below, so both agree on whether the turn can end.
            chooseActionState.SetEndTurnAvailable(value);

            // Glyphs change only while a joystick is in use. Under mouse or keyboard they keep
            // whatever state they last had.
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                endTurnLeftShoulderJoystickGlyph.SetActiveGlyph(value);
                endTurnRightShoulderJoystickGlyph.SetActiveGlyph(value);
            }

            // This is the only place in the class that can make the button interactable again
            // after OnEndTurnButtonPressed disables it.
            button.interactable = value;
        }

        public void OnEndChooseActionState()
        {
            Debug.Log("EndTurnButton: OnEndChooseActionState");
            endTurnButtonShader.SetActive(false);
        }

        public void OnStartNoInteractionState()
        {
            Debug.Log("EndTurnButton: OnStartNoInteractionState");
            endTurnButtonShader.SetActive(false);
        }

        public void OnStartRerollingDiceState()
        {
            Debug.Log("EndTurnButton: OnStartRerollingDiceState");
            endTurnButtonShader.SetActive(false);
        }

        public void OnStartDrawDiceState()
        {
            Debug.Log("EndTurnButton: OnEndChooseActionState");
            endTurnButtonShader.SetActive(false);
        }

        public void OnStartEndOfBattleState()
        {
            Debug.Log("EndTurnButton: OnStartEndOfBattleState");
            endTurnButtonShader.SetActive(false);
        }

        public void OnStartPlayerRewardsState()
        {
            Debug.Log("EndTurnButton: OnStartPlayerRewardsState");
            endTurnButtonShader.SetActive(false);
        }

        public void OnStartMapState()
        {
            Debug.Log("EndTurnButton: OnStartMapState");
            endTurnButtonShader.SetActive(false);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Hides the fill image once when the component starts.
        /// </summary>
        private void Start()
        {
            skipConfirmFilling.gameObject.SetActive(false);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }
        #endregion

        #region EndTurnButton Public Methods
        public void OnEndTurnButtonPressed()
        {
            // Disabled first, so the button cannot be pressed again until
            // OnNoCorruptionOnPlayersHand re-enables it.
            button.interactable = false;

            mouseOverButtons.ResetButton();
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                // With a joystick, the currently zoomed item gets a synthetic mouse exit so its
                // zoom is cleared before the turn ends. CurrentZoomableInstance must not be null
                // here.
                ReferenceSingleton<InputManager>.Instance.CurrentZoomableInstance.OnMouseExit();
            }
            // Passes the manager's own EndPlayerTurnState instance to SetState, which ends the
            // player's turn through the state manager.
            ReferenceSingleton<GameStateManager>.Instance.SetState(ReferenceSingleton<GameStateManager>.Instance.EndPlayerTurnState);
        }
        #endregion
    }
}
