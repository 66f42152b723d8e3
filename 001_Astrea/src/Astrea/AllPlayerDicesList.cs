/*
 * Looks up player dice by name, preferring runtime DiceMods, and counts dice for compendium
 * totals. Each count removes entries from the result of dice.Duplicate() and returns how many
 * remain. Dice of debugTier and tutorial dice are excluded from all four counts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "AllPlayerDicesList", menuName = "Data/Battle/Dice System/AllPlayerDicesList")]
    public class AllPlayerDicesList : DicesList
    {
        /// <summary>
        /// Dice of this tier are left out of every count below.
        /// </summary>
        [SerializeField]
        private DiceTier debugTier;
    
        [NonSerialized]
        public List<Dice> DiceMods = new List<Dice>();
        
        public override Dice GetDice(string name)
        {
            name = ReplaceDiceNameTransformed(name);

            // Verificar primeiro na lista de modificações de dados de dados
            for (int i = 0; i < DiceMods.Count; i++)
            {
                // A mod name matches once it is lowercased and stripped of spaces; the input has
                // already been transformed.
                if (name == DiceMods[i].name.ToLower().Replace(" ", ""))
                {
                    return DiceMods[i];
                }
            }

            return base.GetDice(name);
        }
        
        /// <summary>
        /// Also drops undiscovered and locked dice. Example: 10 dice with 1 debug, 1 tutorial and 3
        /// undiscovered or locked give 5.
        /// </summary>
        public int GetAllPlayerDiceDiscoveredTotal()
        {
            List<Dice> filteredList = dice.Duplicate();
            filteredList.RemoveAll((Dice die) =>
            {
                PlayerDice typedDie = die as PlayerDice;
                return typedDie.CompendiumItemState == CompendiumItemState.Undiscovered ||
                       typedDie.CompendiumItemState == CompendiumItemState.Locked ||
                       typedDie.DiceTier == debugTier ||
                       typedDie.Tutorial;
            });
            return filteredList.Count;
        }

        /// <summary>
        /// Counts dice regardless of discovery state.
        /// </summary>
        public int GetAllPlayerDiceTotalWithoutTutorialAndDebug()
        {
            List<Dice> filteredList = dice.Duplicate();
            filteredList.RemoveAll((Dice die) =>
            {
                PlayerDice typedDie = die as PlayerDice;
                return typedDie.DiceTier == debugTier || typedDie.Tutorial;
            });
            return filteredList.Count;
        }
        
        /// <summary>
        /// Like the discovered count, but limited to dice whose Character equals the given one.
        /// </summary>
        public int GetAllPlayerDiceDiscoveredFromCharacterTotal(Character character)
        {
            List<Dice> filteredList = dice.Duplicate();
            filteredList.RemoveAll((Dice die) =>
            {
                PlayerDice typedDie = die as PlayerDice;
                return typedDie.CompendiumItemState == CompendiumItemState.Undiscovered ||
                       typedDie.CompendiumItemState == CompendiumItemState.Locked ||
                       typedDie.DiceTier == debugTier ||
                       typedDie.Tutorial ||
                       typedDie.Character != character;
            });
            return filteredList.Count;
        }

        /// <summary>
        /// Per-character count regardless of discovery state.
        /// </summary>
        public int GetAllPlayerDiceFromCharacterTotalWithoutTutorialAndDebug(Character character)
        {
            List<Dice> filteredList = dice.Duplicate();
            filteredList.RemoveAll((Dice die) =>
            {
                PlayerDice typedDie = die as PlayerDice;
                return typedDie.DiceTier == debugTier ||
                       typedDie.Tutorial ||
                       typedDie.Character != character;
            });
            return filteredList.Count;
        }
    }
}
