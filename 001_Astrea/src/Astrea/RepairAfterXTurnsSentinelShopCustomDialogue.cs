/*
 * Localizes a dialogue string and formats it with a fixed turn count.
 */
using GalreNia.TunerLibrary;
using UnityEngine.Localization.SmartFormat;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "RepairAfterXTurnsSentinelShopCustomDialogue", menuName = "Data/Dialogue/RepairAfterXTurnsSentinelShopCustomDialogue")]
    public class RepairAfterXTurnsSentinelShopCustomDialogue : CustomDialogue
    {
        #region CustomDialogueMethods

        public override string GetCustomDialogue(string dialogueID)
        {
            // Smart.Format puts the fixed value 3 into the string's first placeholder, so "{0}
            // turns" becomes "3 turns".
            return Smart.Format(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(dialogueID), 3);
        }

        #endregion
    }
}
