using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// Button that stays only if the character has been unlocked.
    /// </summary>
    public class ModSettingsButton : MonoBehaviour
    {
        [SerializeField] Character cellariusCharacter;
        [SerializeField] FadeCanvasGroup fadeCanvasGroup;

        private void Awake()
        {
            gameObject.SetActive(true);
        }

        private void Start()
        {
            // here I need to wait a few frames to then verify if CharacterUnlocked, otherwise it always is on load
            InvokeAlternatives.InvokeAfterMultipleFrames(this, 6, () =>
            {
                if (!cellariusCharacter.CharacterProgression.CharacterUnlocked)
                {
                    Destroy(gameObject);
                }
            });
        }

        public void Fade(bool value) 
        {
            fadeCanvasGroup.Fade(value);
        }
    }
}
