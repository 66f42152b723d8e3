/*
 * Adds button behaviour to a zoomable hover target. It finds a Button on itself or a parent,
 * decides whether that button can be clicked, passes hover on to optional description data, and
 * fills the action description panel. hideButtonDescriptionData, true when the data is disabled or
 * marked external, decides whether the data is consulted. When configured, hover is also ignored
 * outside battle states.
 */
using GalreNia;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class MouseOverButtons : ZoomableInstance
    {
        [Header("ButtonDescription")]
        [SerializeField] private bool disableButtonDescriptionData;

        [SerializeField, HideIf(nameof(disableButtonDescriptionData))]
        private bool externalButtonDescriptionData;

        [SerializeField, HideIf(nameof(hideButtonDescriptionData))]
        protected ButtonDescriptionData buttonDescriptionData;

        public bool DisableButtonDescriptionData => disableButtonDescriptionData;

        public void SetDisableButtonDescriptionData(bool value)
        {
            disableButtonDescriptionData = value;
        }

        /// <summary>
        /// Also used by the inspector, which hides the buttonDescriptionData field while this is
        /// true.
        /// </summary>
        private bool hideButtonDescriptionData => disableButtonDescriptionData || externalButtonDescriptionData;

        [Header("Action Description Panel Positioning")]
        [SerializeField] protected bool positionOverride;
        [SerializeField, ShowIf(nameof(positionOverride))] protected TransformPositionOverride[] transformPositionOverrides;

        [Header("Dice Bag Discard Pools")]
        [SerializeField] private bool disableInteractionDuringNonBattleState;
        
        public ButtonDescriptionData ButtonDescriptionData => buttonDescriptionData;

        [Header("Button Component")]
        [SerializeField] private bool getButtonOnParents;
        private Button button;
        public Button Button => button;

        /// <summary>
        /// Returns false until Start has found a button. After that it needs button.interactable
        /// and, unless description data is hidden, the data's own check, which needs
        /// buttonDescriptionData assigned.
        /// </summary>
        public bool IsButtonClickable()
        {
            if (button == null)
            {
                return false;
            }

            if (hideButtonDescriptionData)
            {
                return button.interactable;
            }

            return button.interactable && buttonDescriptionData.IsButtonClickable();
        }

        public void ClickButton()
        {
            if (button != null)
            {
                if (IsButtonClickable())
                {
                    // Invokes the onClick listeners directly, without pointer input, and only
                    // after IsButtonClickable passes.
                    button.onClick.Invoke();
                    OnMouseExit();
                }
            }
        }

        public void SetButtonDescriptionData(ButtonDescriptionData buttonDescriptionData)
        {
            this.buttonDescriptionData = buttonDescriptionData;
        }

        private void Start()
        {
            // The button is looked up in Start, so IsButtonClickable returns false and ClickButton
            // does nothing before Start runs.
            if (getButtonOnParents)
            {
                button = GetComponentInParent<Button>();
            }
            else
            {
                button = GetComponent<Button>();
            }

            ResetScale();
        }

        public void ResetButton()
        {
            ResetScale();
        }

        public override void OnMouseOver()
        {
            // When configured, this returns before the base hover outside battle states, so
            // neither the description data nor the zoom reacts.
            if (disableInteractionDuringNonBattleState && ReferenceSingleton<GameStateManager>.Instance.CurrentGameStateIsNonBattleState())
            {
                return;
            }
            // Description data hears about the hover only when it is not hidden and is assigned.
            if (!hideButtonDescriptionData)
            {
                if (buttonDescriptionData != null)
                {
                    buttonDescriptionData.OnMouseOver();
                }
            }
            base.OnMouseOver();
        }

        public override void InitializeActionDescriptionPanel()
        {
            // Position overrides are applied before the description is initialized, and only when
            // positionOverride is set.
            if (positionOverride)
            {
                actionDescriptionPanel.OverridePositions(transformPositionOverrides);
            }
            // A firstValue of -1 means the description has no value to fill in.
            actionDescriptionPanel.InitializeButtonDescription(buttonDescriptionData, firstValue: -1);
        }
    }
}
