/*
 * Wraps the base description for the pressed button in the localized old assembler template.
 * Smart.Format places the base text into that template's placeholder.
 */
using UnityEngine;

using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OldAssemblerButtonCustomEventSetup", menuName = "Data/BattleSceneSetups/Events/OldAssemblerButtonCustomEventSetup")]
    public class OldAssemblerButtonCustomEventSetup : ButtonCustomEventSetup
    {
        const string oldAssemblerButtonPressedDescriptionID = "OldAssemblerButtonPressedDescription";

        public override string GetButtonPressedEventDescription(int buttonIndex)
        {
            return Smart.Format(LocalizationManager.Instance.GetLocalizedString(oldAssemblerButtonPressedDescriptionID), base.GetButtonPressedEventDescription(buttonIndex));
        }
    }
}
