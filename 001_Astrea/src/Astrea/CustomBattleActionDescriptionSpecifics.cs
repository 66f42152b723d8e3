/*
 * Helpers that read amount strings of the form "total(base+bonus)" or a plain integer. Description
 * subclasses use them.
 */
using Astrea.BattleActions;
using System.Linq;
using UnityEngine;

namespace Astrea
{
    public class CustomBattleActionDescriptionSpecifics : ScriptableObject
    {
        /// <summary>
        /// Returns the text before "(", so "7(5+2)" gives 7 and "4" gives 4. Text that is not
        /// numeric makes int.Parse throw.
        /// </summary>
        protected int GetFinalAmountWithoutEquation(string modifiedAmount) 
        {
            if (modifiedAmount.Contains("(")) 
            {
                return int.Parse(modifiedAmount.Split('(')[0]);
            }
            else 
            {
                return int.Parse(modifiedAmount);
            }
        }
        /// <summary>
        /// Returns the number between "(" and "+", so "7(5+2)" gives 5. A plain "4" returns 4.
        /// </summary>
        protected int GetAmountWithoutEquation(string modifiedAmount)
        {
            if (modifiedAmount.Contains("(")) 
            {
                int open = modifiedAmount.IndexOf('(');
                int plus = modifiedAmount.IndexOf('+');

                return int.Parse(modifiedAmount.Substring(open + 1, plus - open - 1));
            }
            else 
            {
                return int.Parse(modifiedAmount);
            }
        }
        /// <summary>
        /// Returns the number between "+" and ")", so "7(5+2)" gives 2. A string without "(" gives
        /// 0.
        /// </summary>
        protected int GetBonusAmountWithoutEquation(string modifiedAmount) 
        {
            int toReturn = 0;
            if (modifiedAmount.Contains("(")) 
            {
                int plus = modifiedAmount.IndexOf('+');
                int close = modifiedAmount.IndexOf(')');

                toReturn = int.Parse(modifiedAmount.Substring(plus + 1, close - plus - 1));

            }

            return toReturn;
        }
    }
}
