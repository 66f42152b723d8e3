/*
 * Base for custom preview values of battle actions. By default it returns 0 for the amount, 0 for
 * the times count, and an empty description.
 */
using Astrea.BattleActions;

namespace Astrea
{
    public class PreviewDescription : CustomBattleActionDescriptionSpecifics
    {
        public virtual int GetPreviewAmount(string amountModified, BattleAction battleAction) 
        {
            return 0;
        }
        public virtual int GetTimesPreviewAmount(string amountModified, BattleAction battleAction)
        {
            return 0;
        }
        public virtual string GetCustomPreviewDescription(string amountModified, BattleAction battleAction)
        {
            return "";
        }
    }
}
