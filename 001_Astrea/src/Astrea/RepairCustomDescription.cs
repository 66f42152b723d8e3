/*
 * Base class for the repair descriptions. It gives subclasses the localized "Repair_D",
 * "OptimizedRepair_D" and "if you do" strings. It has no asset menu entry and adds no
 * GetActionDescription of its own.
 */
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization;

namespace Astrea
{
    public class RepairCustomDescription : CustomBattleActionDescription
    {
        protected string GetRepairASentinelLocalizedString()
        {
            return localizationManager.GetLocalizedString("Repair_D");
        }


        protected string GetRepairAllSentinelsLocalizedString()
        {
            return localizationManager.GetLocalizedString("OptimizedRepair_D");
        }

        protected string GetIfYouDoLocalizedString()
        {
            return localizationManager.GetLocalizedIfYouDo();
        }
    }
}
