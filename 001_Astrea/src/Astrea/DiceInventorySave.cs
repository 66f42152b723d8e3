/*
 * Serializable list of saved dice entries for a player's dice inventory.
 */
using System.Collections.Generic;

namespace Astrea
{
    [System.Serializable]
    public class DiceInventorySave
    {
        public List<DiceSave> DiceSaves = new List<DiceSave>();
    }
}
