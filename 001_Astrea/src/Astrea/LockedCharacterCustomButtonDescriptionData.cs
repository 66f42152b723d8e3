/*
 * Supplies the description for a locked-character button. When gameController reports a demo, it
 * shows the shared CharacterLockedDemo text whatever key is passed; otherwise the passed key, such
 * as buttonName plus "_D", is localized as usual.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "LockedCharacterCustomButtonDescriptionData", menuName = "Data/UIDescriptionData/LockedCharacterCustomButtonDescriptionData", order = 0)]
    public class LockedCharacterCustomButtonDescriptionData : CustomButtonDescriptionData
    {
        #region Local Constants
        private const string characterLockedDemoID = "CharacterLockedDemo";
        #endregion
        #region Memento
        [SerializeField]
        private GameController gameController = null;
        #endregion

        #region Implementation
        public override string GetLocalizedDescription(string id)
        {
            return LocalizationManager.Instance.GetLocalizedString(gameController.IsDemo ? characterLockedDemoID : id);
        }
        #endregion
    }
}
