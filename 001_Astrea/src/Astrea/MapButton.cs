/*
 * Drives the button that opens and closes the map. A click raises a toggle event and blocks
 * further clicks. The transition-ended handlers then record whether the map is open, swap the
 * sprite and tooltip, turn joystick interaction back on and lift the block. Clicks are ignored
 * while a transition is running and while the game is in the map state.
 */
using GalreNia.Events;
using UnityEngine;
using UnityEngine.UI;


namespace Astrea
{
    public class MapButton : MonoBehaviour
    {
        #region Serialized Fields

        [Header("Events")]
        [SerializeField] private BoolEvent OnToggleMapEvent = default;

        [Header("Button Description Data")]
        [SerializeField] private ButtonDescriptionData buttonOpenMapDescriptionData = default;
        [SerializeField] private ButtonDescriptionData buttonCloseMapDescriptionData = default;

        [Header("Components")]
        [SerializeField] private Button buttonMap = default;
        [SerializeField] private MouseOverButtons mouseOverButtons = default;
        [SerializeField] private Image imageMapButton = default;
        [SerializeField] private Sprite sprMapIconClose = default;
        [SerializeField] private Sprite sprMapIconOpen = default;

        #endregion Serialized Fields

        #region Fields

        /// <summary>
        /// isOnMap decides which way a click toggles the map. isTransitioning blocks clicks between
        /// a click and the end of its transition. clickedOnMapButton marks that this button started
        /// the transition.
        /// </summary>
        private bool isOnMap = false;
        private bool isTransitioning = false;
        private bool clickedOnMapButton = false;

        #endregion Fields

        #region Methods

        public void SetMapSprite(Sprite value)
        {
            imageMapButton.sprite = value;
        }

        public void EnterMap()
        {
            OnToggleMapEvent.Raise(true);
        }

        public void ExitMap()
        {
            OnToggleMapEvent.Raise(false);
        }

        private void InitializeHideMap()
        {
            SetMapSprite(sprMapIconOpen);

            buttonMap.interactable = true;
            mouseOverButtons.SetButtonDescriptionData(buttonOpenMapDescriptionData);

            // With a joystick, interaction is turned back on with a flag that tells whether this
            // button caused it. Only in that case is hover restored on the button, and the flag is
            // used up here.
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                ReferenceSingleton<InputManager>.Instance.EnableInteractionJoystick(clickedOnMapButton);

                if (clickedOnMapButton)
                {
                    clickedOnMapButton = false;

                    mouseOverButtons.OnMouseOver();
                }
            }
        }

        private void InitializeShowMap()
        {
            SetMapSprite(sprMapIconClose);

            buttonMap.interactable = true;
            mouseOverButtons.SetButtonDescriptionData(buttonCloseMapDescriptionData);

            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                // Unlike the hide path, this does not clear clickedOnMapButton, so it stays set
                // until the next hide transition.
                ReferenceSingleton<InputManager>.Instance.EnableInteractionJoystick(clickedOnMapButton);
            }
        }

        #region Public Methods

        public void OnMapManagerEndedTransitionHideMap()
        {
            isOnMap = false;
            InitializeHideMap();
            isTransitioning = false;

            // Turns off the map's own joystick input if it is still on after leaving the map.
            if (ReferenceSingleton<InputManager>.Instance.MapJoystickInput.enabled)
            {
                ReferenceSingleton<InputManager>.Instance.DisableMapJoystickInput();
            }
        }


        public void OnMapManagerEndedTransitionShowMap()
        {
            isOnMap = true;
            // In the map state the button gets the open-map look even though the map is displayed.
            if (ReferenceSingleton<GameStateManager>.Instance.CurrentState != ReferenceSingleton<GameStateManager>.Instance.MapState)
            {
                InitializeShowMap();
            }
            else
            {
                InitializeHideMap();
            }
            isTransitioning = false;
        }


        public void OnClickMapButton()
        {
            // Ignored during a transition and in the map state; only the transition-ended handlers
            // clear isTransitioning.
            if (isTransitioning || ReferenceSingleton<GameStateManager>.Instance.CurrentState == ReferenceSingleton<GameStateManager>.Instance.MapState)
            {
                return;
            }

            mouseOverButtons.OnMouseExit();

            isTransitioning = true;
            clickedOnMapButton = true;

            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                // Joystick interaction stays off until a transition-ended handler turns it back
                // on.
                ReferenceSingleton<InputManager>.Instance.DisableInteractionJoystick();
            }

            if (isOnMap)
            {
                ExitMap();
            }
            else
            {
                EnterMap();
            }
        }

        #endregion Public Methods

        #endregion Methods
    }
}
