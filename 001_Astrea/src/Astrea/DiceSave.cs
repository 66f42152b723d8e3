/*
 * Serializable save entry holding a die's name, its amount and its list of forged face saves.
 */
using System.Collections.Generic;

namespace Astrea
{
    [System.Serializable]
    public class DiceSave
    {
        public string DiceName;
        public int DiceAmount;

        public List<DiceFaceSave> DiceFaceForged = new List<DiceFaceSave>();

        public DiceSave(string DiceName, int DiceAmount, List<DiceFaceSave> DiceFaceForged)
        {
             this.DiceName = DiceName;
            this.DiceAmount = DiceAmount;
            // Keeps the caller's list reference rather than copying it.
            this.DiceFaceForged = DiceFaceForged;
        }
    }
}
