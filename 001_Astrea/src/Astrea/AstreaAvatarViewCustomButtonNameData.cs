/*
 * Supplies a button name that ignores the requested id and looks up one of two fixed localization
 * keys instead: Astrea_N inside a battle scene and AstreaAvatar_N everywhere else.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AstreaAvatarViewCustomButtonNameData",
        menuName = "Data/UIDescriptionData/AstreaAvatarViewCustomButtonNameData", order = 0)]
    public class AstreaAvatarViewCustomButtonNameData : CustomButtonNameData
    {
        private const string AstreaID = "Astrea_N";
        private const string AstreaAvatarID = "AstreaAvatar_N";

        public override string GetLocalizedName(string id)
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(
                GameScenesUtils.IsBattleScene() ? AstreaID : AstreaAvatarID);
        }
    }
}
