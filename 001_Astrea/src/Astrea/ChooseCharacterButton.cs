/*
 * Button relay that stores the character and selection screen given by Initialize and forwards
 * each press to the screen with that character; Initialize must run before any press.
 */
using UnityEngine;

namespace Astrea
{
    public class ChooseCharacterButton : MonoBehaviour
    {
        private Character character;
        private CharacterSelectionScreen characterSelectionScreen;

        public void Initialize(Character character, CharacterSelectionScreen characterSelectionScreen)
        {
            this.character = character;
            this.characterSelectionScreen = characterSelectionScreen;
        }

        public void ChooseCharacterButtonPressed()
        {
            characterSelectionScreen.ChooseCharacterButtonPressed(character);
        }
    }
}
