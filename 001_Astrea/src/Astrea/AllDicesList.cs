/*
 * Looks dice up by name, checking the runtime DiceMods list before the base list. The input goes
 * through ReplaceDiceNameTransformed and each mod name is lowercased with spaces removed; the
 * first matching mod wins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AllDicesList", menuName = "Data/Battle/Dice System/AllDicesList")]
    public class AllDicesList : DicesList
    {
        /// <summary>
        /// Not serialized, so it is not stored in the asset and starts as an empty list.
        /// </summary>
        [NonSerialized]
        public List<Dice> DiceMods = new List<Dice>();

        public override Dice GetDice(string name)
        {
            name = ReplaceDiceNameTransformed(name);

            // Verificar primeiro na lista de modificações de dados de dados
            for (int i = 0; i < DiceMods.Count; i++)
            {
                if (name == DiceMods[i].name.ToLower().Replace(" ", ""))
                {
                    return DiceMods[i];
                }
            }

            return base.GetDice(name);
        }
    }
}
