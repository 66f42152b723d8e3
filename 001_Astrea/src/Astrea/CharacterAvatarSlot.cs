/*
 * Shows a character's slot on the character selection screen. Initialize passes the serialized
 * character and the screen to the choose button, then shows the locked or unlocked visuals from
 * the character's saved unlock state.
 */
using UnityEngine;

namespace Astrea
{
    public class CharacterAvatarSlot : MonoBehaviour
    {
        [Header("Character")]
        [SerializeField]
        Character character;

        [Header("Components")]
        [SerializeField]
        GameObject lockedCharacterGameObject;
        [SerializeField]
        GameObject unlockedCharacterGameObject;
        [SerializeField]
        ChooseCharacterButton chooseCharacterButton;

        public void Initialize(CharacterSelectionScreen characterSelectionScreen)
        {
            chooseCharacterButton.Initialize(character, characterSelectionScreen);
            InitializeCharacterUnlocked(character.CharacterProgression.CharacterUnlocked);
        }

        /// <summary>
        /// Exactly one of the two objects ends up active: true shows the unlocked object and false
        /// the locked one. Callers can call this again later to refresh the slot.
        /// </summary>
        public void InitializeCharacterUnlocked(bool value)
        {
            lockedCharacterGameObject.SetActive(!value);
            unlockedCharacterGameObject.SetActive(value);
        }
    }
}
