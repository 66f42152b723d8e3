/*
 * Gives an achievement a per-character name, description and save key. The localized name text
 * receives the character's race name, the description receives the character's name, and the save
 * key appends the character asset's name to idName so each character's copy is stored under its
 * own key.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CharacterAchievementDataCustomDescription", menuName = "Data/Achievements/CharacterAchievementDataCustomDescription")]
    public class CharacterAchievementDataCustomDescription : AchievementDataCustomDescription
    {
        [SerializeField] private Character character;

        public override string GetName(string idName)
        {
            return string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(idName), character.LocalizedCharacterRaceName);
        }

        public override string GetDescription(string idDescription)
        {
            return string.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(idDescription), character.LocalizedCharacterName);
        }

        public override string GetSaveKey(string idName)
        {
            // Example: idName "Win" with a character asset named "Knight" gives the key
            // "WinKnight".
            return idName + character.name;
        }
    }
}
