/*
 * Supplies a button label from a referenced Character asset, ignoring the requested id and
 * returning that character's localized name.
 */
using UnityEngine;

namespace Astrea {
    [CreateAssetMenu(fileName = "CharacterCustomButtonNameData", menuName = "Data/UIDescriptionData/CharacterCustomButtonNameData", order = 0)]
    public class CharacterCustomButtonNameData : CustomButtonNameData {
        [SerializeField] 
        private Character character;
        
        public override string GetLocalizedName(string id) => character.LocalizedCharacterName;
    }
}
