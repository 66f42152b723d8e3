/*
 * Previews effect prefabs one at a time. Start shows the first prefab, and each Previous or Next
 * click destroys the live instance and instantiates the neighbouring prefab. The tooltip text and
 * the effect name label are optional, and each is skipped when unassigned.
 */
namespace ETFXPEL
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The effects-preview canvas: the previous and next buttons step through the effect list,
    /// and hovering a button shows its tooltip.
    /// </summary>
    public class UICanvasManager : MonoBehaviour
    {
        /// <summary>
        /// Awake sets this to the instance that woke most recently, so a second canvas overwrites
        /// it.
        /// </summary>
        public static UICanvasManager GlobalAccess;

        public bool MouseOverButton = false;

        [SerializeField] private Text toolTipText;
        [SerializeField] private Text effectNameText;
        /// <summary>
        /// These are prefabs: each shown effect is a new instance made from them. When the array is
        /// empty, Start and every click do nothing.
        /// </summary>
        [SerializeField] private GameObject[] effects = new GameObject[0];

        private int currentEffectIndex;
        /// <summary>
        /// ShowEffect destroys this instance before it makes the next one, so this manager keeps at
        /// most one effect alive.
        /// </summary>
        private GameObject currentEffect;

        void Awake()
        {
            GlobalAccess = this;
        }

        void Start()
        {
            ShowEffect(0);
        }

        public void UpdateToolTip(ButtonTypes buttonType)
        {
            if (toolTipText == null)
            {
                return;
            }

            if (buttonType == ButtonTypes.Previous)
            {
                toolTipText.text = "Previous effect";
            }
            else if (buttonType == ButtonTypes.Next)
            {
                toolTipText.text = "Next effect";
            }
        }

        public void ClearToolTip()
        {
            if (toolTipText != null)
            {
                toolTipText.text = "";
            }
        }

        /// <summary>
        /// Steps through the effects, wrapping at both ends.
        /// </summary>
        public void UIButtonClick(ButtonTypes buttonType)
        {
            if (effects.Length == 0)
            {
                return;
            }

            if (buttonType == ButtonTypes.Previous)
            {
                // Adding Length before the modulo keeps the index non-negative. With 5 effects,
                // going back from 0 gives (0 - 1 + 5) % 5 = 4, the last effect.
                ShowEffect((currentEffectIndex - 1 + effects.Length) % effects.Length);
            }
            else if (buttonType == ButtonTypes.Next)
            {
                // With 5 effects, index 4 gives (4 + 1) % 5 = 0.
                ShowEffect((currentEffectIndex + 1) % effects.Length);
            }
        }

        private void ShowEffect(int index)
        {
            if (effects.Length == 0)
            {
                return;
            }

            if (currentEffect != null)
            {
                Destroy(currentEffect);
            }

            currentEffectIndex = index;
            currentEffect = Instantiate(effects[index]);

            if (effectNameText != null)
            {
                // This reads the prefab's name, not the instance's, because Instantiate adds
                // "(Clone)" to the instance's name.
                effectNameText.text = effects[index].name;
            }
        }
    }
}
