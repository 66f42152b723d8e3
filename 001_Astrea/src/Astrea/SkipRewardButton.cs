/*
 * Manages a skip reward button's interactability and visibility. It shows the star shards holder
 * only when IsCrimsomVaultActive is false and there is no stellar heritage run modifier.
 */
using Astrea.RunModifiers;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea
{
    public class SkipRewardButton : MonoBehaviour
    {
        [SerializeField] private GameObject starShardsHolder;
        [SerializeField] private Button skipButton;
        [SerializeField] private SkipButtonJoystickKeyboardGlyph skipButtonJoystickKeyboardGlyph;
        [SerializeField] private bool skipOnEnable;
        
        /// <summary>
        /// Taken from this GameObject in Awake, and separate from the serialized skipButton that
        /// SkipButton returns.
        /// </summary>
        private Button button;

        public Button SkipButton => skipButton;
        public SkipButtonJoystickKeyboardGlyph SkipButtonJoystickKeyboardGlyph => skipButtonJoystickKeyboardGlyph;

        private void Awake()
        {
            button = GetComponent<Button>();
        }

        private void OnEnable()
        {
            // With skipOnEnable set, enabling changes neither interactability nor the star shards
            // holder.
            if (skipOnEnable)
            {
                return;
            }
            button.interactable = true;
            starShardsHolder.SetActive(!ReferenceSingleton<MiscOmensHandler>.Instance.IsCrimsomVaultActive() && ReferenceSingleton<RunModifiersManager>.Instance.StellarHeritageRunModifier == null);
        }

        /// <summary>
        /// Disable and Enable each set interactability and active state together.
        /// </summary>
        public void Disable()
        {
            button.interactable = false;
            gameObject.SetActive(false);
        }

        public void Enable()
        {
            button.interactable = true;
            gameObject.SetActive(true);
        }
    }
}
