/*
 * Holds a list of dice assets and finds one by a loosely written name. A fixed table maps listed
 * name spellings to replacement names. Lookups apply it to a lowercased, space-free name, and
 * CheckDiscoveredDiceWithDiceNameTransformed applies it to saved name lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
	[CreateAssetMenuAttribute(fileName = "DicesList", menuName = "Data/Battle/Dice System/Dices List")]
    public class DicesList : ScriptableObject
    {
        public List<Dice> dice;

        /// <summary>
        /// Built only in the constructor; as a private field without SerializeField, Unity does not
        /// serialize it.
        /// </summary>
        Dictionary<string, string> diceNameTransformerDictionary;

        public DicesList()
        {
            dice = new List<Dice>();
            diceNameTransformerDictionary = new Dictionary<string, string>
            { 
               {"LinkBoostS", "LinkBoost" },
               {"LinkEmpowerS", "LinkEmpower"},
               {"LinkRockPlateS", "LinkRockPlate"},
               {"LinkVorpalPlateS", "LinkVorpalPlate"},
               {"Link:Boost", "LinkBoost" },
               {"Link:Empower", "LinkEmpower"},
               {"Link:RockPlate", "LinkRockPlate"},
               {"Link:VorpalPlate", "LinkVorpalPlate"},
               {"owl-light", "owllight"},
               {"UnstableScrapping", "EnduringScrapping"},
               {"OverloadedRepair", "EnduringRepair"},
               {"ClamourPact", "ClamorPact"},
               {"InnerPiece", "InnerPeace"},
               {"ShamanicComtemplation", "ShamanicContemplation"}
            };
        }

        /// <summary>
        /// Normalizes the name, then returns the first die whose lowercased asset name equals it,
        /// or null.
        /// </summary>
        public virtual Dice GetDice(string name)
        {
            name = ReplaceDiceNameTransformed(name);

            for (int i = 0; i < dice.Count; i++)
            {
               if (name == dice[i].name.ToLower())
               {
                  return dice[i];
               }
            }

            return null;
        }

        /// <summary>
        /// Lowercases the name and drops its spaces, then replaces every table key found as a
        /// substring, so "Link Boost S" becomes "linkboosts" and then "linkboost".
        /// </summary>
        protected string ReplaceDiceNameTransformed(string name)
        {
            name = name.ToLower().Replace(" ", "");

            foreach (KeyValuePair<string, string> kvp in diceNameTransformerDictionary)
            {
                if (name.Contains(kvp.Key.ToLower()))
                {
                    name = name.Replace(kvp.Key.ToLower(), kvp.Value.ToLower());
                }
            }

            return name;
        }

        /// <summary>
        /// Rewrites the caller's list in place using exact, case-sensitive keys: for each key
        /// present, one occurrence is removed and its replacement appended. Returns true if
        /// anything changed.
        /// </summary>
        public bool CheckDiscoveredDiceWithDiceNameTransformed(List<string> discoveredDiceSaveString)
        {
            bool changed = false;

            foreach (KeyValuePair<string, string> kvp in diceNameTransformerDictionary)
            {
                if (discoveredDiceSaveString.Contains(kvp.Key))
                {
                    discoveredDiceSaveString.Remove(kvp.Key);
                    discoveredDiceSaveString.Add(kvp.Value);

                    changed = true;
                }
            }

            return changed;
        }
    }
}
