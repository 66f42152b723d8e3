/*
 * Shows one binding field of the grid: a glyph sprite with the label hidden, or a default key
 * sprite with the label shown. ControlMapperManager reads the field's action element map id, then
 * sets its image scale, sprite and interactability.
 */
using Rewired.UI.ControlMapper;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class InputGridFieldButtonControlMapperManager : MonoBehaviour
    {
        [Header("Components")]
        [SerializeField] private InputFieldInfo inputFieldInfo;
        [SerializeField] private Image image;
        [SerializeField] private TextMeshProUGUI textMeshPro;
        [SerializeField] private Button button;
        [Header("Default Sprites")]
        [SerializeField] private Sprite keyboardKeySpriteDefault;

        public TextMeshProUGUI TextMeshPro => textMeshPro;

        /// <summary>
        /// A null or destroyed sprite counts as none. EnableButton shows the label again, so
        /// ConfigureMapRoutine calls it before this method, letting a found glyph hide the label.
        /// </summary>
        public void UpdateButton(Sprite sprite)
        {
            if (sprite)
            {
                image.sprite = sprite;
                textMeshPro.enabled = false;
            }
            else
            {
                image.sprite = keyboardKeySpriteDefault;
                textMeshPro.enabled = true;
            }
        }

        /// <summary>
        /// Scales only the image, not the button or label.
        /// </summary>
        public void SetScale(Vector3 newScale)
        {
            image.transform.localScale = newScale;
        }

        public void DisableButton()
        {
            textMeshPro.enabled = false;
            button.interactable = false;
        }

        public void EnableButton()
        {
            textMeshPro.enabled = true;
            button.interactable = true;
        }

        public int GetActionElementMapId() => inputFieldInfo.actionElementMapId;
    }
}
