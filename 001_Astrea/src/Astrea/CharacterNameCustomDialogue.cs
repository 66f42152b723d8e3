/*
 * Builds a dialogue line by formatting the localized string for dialogueID with the current
 * character's localized name as argument {0}.
 */
using GalreNia.Utilities;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CharacterNameCustomDialogue", menuName = "Data/Dialogue/CharacterNameCustomDialogue")]
    public class CharacterNameCustomDialogue : CustomDialogue
    {
        public override string GetCustomDialogue(string dialogueID)
        {
            return string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(dialogueID), ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.LocalizedCharacterName);
        }
    }
}
