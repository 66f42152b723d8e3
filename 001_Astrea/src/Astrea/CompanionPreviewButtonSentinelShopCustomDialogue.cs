/*
 * Shows only the first line of a localized dialogue string.
 */
using System;
using GalreNia.TunerLibrary;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CompanionPreviewButtonSentinelShopCustomDialogue", menuName = "Data/Dialogue/CompanionPreviewButtonSentinelShopCustomDialogue")]
    public class CompanionPreviewButtonSentinelShopCustomDialogue : CustomDialogue
    {
        #region CustomDialogueMethods

        public override string GetCustomDialogue(string dialogueID)
        {
            // Splitting on '\n' with StringSplitOptions.None keeps empty entries, so a string that
            // starts with a newline, or an empty string, gives an empty result.
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(dialogueID).Split('\n', StringSplitOptions.None).First();
        }
        
        #endregion
    }
}
