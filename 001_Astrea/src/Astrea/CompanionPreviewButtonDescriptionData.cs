/*
 * A ScriptableObject asset that supplies a button's description text and clickability, both based
 * on how many runtime companions the referenced CurrentCompanions asset holds. With no companions,
 * the description gets an extra localized line and the button reports it cannot be clicked.
 */
using UnityEngine;

namespace Astrea {
    [CreateAssetMenu(fileName = "CompanionPreviewButtonDescriptionData", menuName = "Data/UIDescriptionData/CompanionPreviewButtonDescriptionData")]
    public class CompanionPreviewButtonDescriptionData : ButtonDescriptionData
    {
        private const string companionPreviewButtonNoCompanionID = "CompanionPreviewButtonNoCompanion";
        
        [Header("Assets")]
        [SerializeField]
        private CurrentCompanions currentCompanions;
        
        public override string ButtonDescription => GetButtonDescription();

        public string GetButtonDescription() {
            var localizedDescription = GetLocalizedDescription();
            if (currentCompanions.RuntimeCompanions.Count == 0) {
                // The extra line is looked up by key on every read of ButtonDescription, so it
                // follows the current language.
                localizedDescription += "\n" + ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(companionPreviewButtonNoCompanionID);
            }
            return localizedDescription;
        }

        public override bool IsButtonClickable() {
            return currentCompanions.RuntimeCompanions.Count > 0;
        }

    }
}
