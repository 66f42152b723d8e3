/*
 * Shows one run modifier as a row with an icon, a title coloured by whether the modifier is
 * neutral, bad or good, a description and an optional toggle. Turning the toggle on adds the
 * modifier to ModifiersPanel; turning it off removes it. Disable greys the row and counts its
 * calls in timesDisabled, while Enable decrements the count and restores the colours only at zero,
 * so every Disable must be matched by an Enable. Awake must run before Populate, which builds the
 * greyed colours from offSetColor.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Astrea.RunModifiers;

namespace Astrea {
    public class ModifierHorizontalLayout : MonoBehaviour {
        [Header("Components")]
        [SerializeField] private ModifierLevelIconModifiersPanel modifierLevelIconModifiersPanel;
        [SerializeField] private TextMeshProUGUI titleText;
        [SerializeField] private TextMeshProUGUI descriptionText;
        [SerializeField] private GameObject toggleGameObject;
        [SerializeField] private Toggle toggle;
        [Header("Colors")]
        [SerializeField] private Color neutralColor;
        [SerializeField] private Color badColor;
        [SerializeField] private Color goodColor;

        private RunModifier runModifier;

        /// <summary>
        /// Subtracted from the default text colours to grey them; its alpha is zero, so
        /// transparency is kept. Example: a title of (1, 0.5, 0.5) becomes (0.8, 0.3, 0.3).
        /// </summary>
        private Color offSetColor;
        private Color imageDisabledColor;
        private Color defaultColor;
        private Color titleTextDefaultColor; 
        private Color titleTextDisableColor; 
        private Color descriptionTextDefaultColor;
        private Color descriptionTextDisableColor;

        /// <summary>
        /// Number of Disable calls not yet matched by Enable; it is never left negative.
        /// </summary>
        private int timesDisabled;

        public RunModifier RunModifier => runModifier;

        private void Awake() {
            offSetColor = new Color(0.2f, 0.2f, 0.2f, 0.0f);
            imageDisabledColor = new Color(0.3f, 0.3f, 0.3f);
            defaultColor = new Color(1.0f, 1.0f, 1.0f);
        }

        public void Populate(RunModifier runModifier, bool enableToggle = false) {
            // Repopulating clears the disable count, and the toggle starts off without firing its
            // listeners.
            timesDisabled = 0;
            this.runModifier = runModifier;
            modifierLevelIconModifiersPanel.Initialize(runModifier);
            PopulateText();
            if(enableToggle == true) {
                toggle.SetIsOnWithoutNotify(false);
                toggleGameObject.SetActive(true);
            } else {
                toggleGameObject.SetActive(false);
            }
            switch(runModifier.RunModifierType) {
                case RunModifierType.NEUTRAL:
                    titleText.color = neutralColor;
                    break;
                case RunModifierType.BAD:
                    titleText.color = badColor;
                    break;
                case RunModifierType.GOOD:
                    titleText.color = goodColor;
                    break;
            }
            // Default colours are captured after the type colour is applied, so Enable restores
            // the type colour.
            titleTextDefaultColor = titleText.color;
            titleTextDisableColor = titleTextDefaultColor - offSetColor;
            descriptionTextDefaultColor = descriptionText.color;
            descriptionTextDisableColor = descriptionTextDefaultColor - offSetColor;
        }

        public void PopulateText() {
            titleText.text = runModifier.GetLocalizedName();
            descriptionText.text = runModifier.GetLocalizedDescription();
        }

        /// <summary>
        /// Clears the count and the toggle; Enable then takes the count to -1, clamps it to 0 and
        /// restores the colours.
        /// </summary>
        public void Reset() {
            timesDisabled = 0;
            SetToggleIsOnWithoutNotify(false);
            Enable();
        }

        public ZoomableInstance GetToggleZoomableInstance() {
            return toggle.GetComponent<ZoomableInstance>();
        }

        public ZoomableInstance GetIconImageZoomableInstance() {
            return modifierLevelIconModifiersPanel.GetZoomableInstance();
        }

        public void OnMouseOver() {
            toggle.GetComponent<ZoomableInstance>().OnMouseOver();
        }

        public void OnMouseExit() {
            toggle.GetComponent<ZoomableInstance>().OnMouseExit();
        }

        public void Select() {
            // Unlike SetToggleIsOnWithoutNotify, setting isOn fires the toggle's listeners.
            toggle.isOn = !toggle.isOn;
        }

        public void SetToggleIsOnWithoutNotify(bool value) {
            toggle.SetIsOnWithoutNotify(value);
        }

        public void Disable() {
            modifierLevelIconModifiersPanel.GetIconImage().color = imageDisabledColor;
            titleText.color = titleTextDisableColor;
            descriptionText.color = descriptionTextDisableColor;
            // The toggle is unchecked silently, so OnValueChanged does not ask ModifiersPanel to
            // remove the modifier.
            SetToggleIsOnWithoutNotify(false);
            timesDisabled++;
        }

        public void Enable() {
            // Example: after two Disable calls, one Enable takes the count from 2 to 1 and the row
            // stays grey; a second reaches 0 and restores the colours.
            timesDisabled--;
            if(timesDisabled <= 0) {
                timesDisabled = 0;
                modifierLevelIconModifiersPanel.GetIconImage().color = defaultColor;
                titleText.color = titleTextDefaultColor;
                descriptionText.color = descriptionTextDefaultColor;
            }
        }

        public void OnValueChanged(bool value) {
            // Ignored until Populate has set a modifier.
            if(runModifier == null) {
                return;
            }
            if(value == true) {
                // Turning the toggle on overrides every pending Disable: the count is zeroed and
                // Enable restores the colours before the modifier is added.
                timesDisabled = 0;
                Enable();
                ModifiersPanel.Instance.AddModifier(runModifier);
            } else {
                ModifiersPanel.Instance.RemoveModifier(runModifier, needsVerifyLayout: true);
            }
        }
    }
}
