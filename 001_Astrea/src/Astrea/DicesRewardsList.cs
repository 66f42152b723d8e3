/*
 * Holds one character's reward dice as lists grouped by tier, with a parallel set of tier lists
 * for modded dice. Queries return the list for one tier, or flatten the lists into one die
 * collection with or without mods or excluding a tier. Mod lists are filled at runtime:
 * ClearDiceTierDiceListsMods first builds or empties one list per tier, then
 * PopulateDiceTierDiceListsMods moves this character's dice from a shared pool into them. The tier
 * lookups return the first match or null.
 */
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DicesRewardsList", menuName = "Data/Battle/Dice System/Dices Rewards List")]
    public class DicesRewardsList : ScriptableObject
    {
        [Header("Character")]
        [SerializeField] private bool runtimeNoSpecificCharacter;
        [SerializeField] [HideIf(nameof(runtimeNoSpecificCharacter))] private Character character;

        [Header("Lists")]
        [SerializeField] private DiceTierDiceList[] diceTierDiceLists;

        [Header("Mods")]
        [SerializeField] private DiceTierDiceList[] diceTierDiceListsMods;

        public Character Character => character;

        public DiceTierDiceList[] DiceTierDiceLists
        {
            get { return diceTierDiceLists; }
        }

        public DiceTierDiceList[] DiceTierDiceListsMods
        {
            get { return diceTierDiceListsMods; }
        }

        /// <summary>
        /// Searches base lists only; mod lists are reached through DiceTierDiceListsMods or the
        /// private lookup.
        /// </summary>
        public DiceTierDiceList GetDiceTierDiceList(DiceTier diceTier)
        {
            for (int i = 0; i < diceTierDiceLists.Length; i++)
            {
                if (diceTierDiceLists[i].tier == diceTier)
                {
                    return diceTierDiceLists[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Duplicates are kept, so a die listed under two tiers appears twice.
        /// </summary>
        public List<Dice> GetAllDice(bool getDiceMod = false)
        {
            List<Dice> allDice = new List<Dice>();
            for (int i = 0; i < diceTierDiceLists.Length; i++)
            {
                allDice.AddRange(diceTierDiceLists[i].diceList);
            }

            if (getDiceMod)
            {
                for (int i = 0; i < diceTierDiceListsMods.Length; i++)
                {
                    allDice.AddRange(diceTierDiceListsMods[i].diceList);
                }
            }

            return allDice;
        }

        /// <summary>
        /// Excludes every list whose tier equals the argument, and base lists only.
        /// </summary>
        public List<Dice> GetAllDiceButTier(DiceTier diceTier)
        {
            List<Dice> otherTiersDice = new List<Dice>();
            for (int i = 0; i < diceTierDiceLists.Length; i++)
            {
                if (diceTierDiceLists[i].tier != diceTier)
                {
                    otherTiersDice.AddRange(diceTierDiceLists[i].diceList);
                }
            }
            return otherTiersDice;
        }

        /// <summary>
        /// Walks backwards so removing from diceMods does not skip the next element. Moved dice
        /// leave the caller's list, which keeps only other characters' mods. A mod whose tier has
        /// no mod list makes the lookup return null and the Add throw, so
        /// ClearDiceTierDiceListsMods must first be called with that tier.
        /// </summary>
        public void PopulateDiceTierDiceListsMods(List<PlayerDice> diceMods)
        {
            for (int i = diceMods.Count - 1; i >= 0; i--)
            {
                PlayerDice diceMod = diceMods[i];
                if(diceMod.Character == character)
                {
                    GetDiceTierDiceListMods(diceMod.DiceTier).diceList.Add(diceMod);
                    diceMods.Remove(diceMod);
                }
            }
        }

        DiceTierDiceList GetDiceTierDiceListMods(DiceTier diceTier)
        {
            for (int i = 0; i < diceTierDiceListsMods.Length; i++)
            {
                if (diceTierDiceListsMods[i].tier == diceTier)
                {
                    return diceTierDiceListsMods[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Rebuilds the array only when the count differs from diceTiers; with an equal count the
        /// existing entries and their tiers are kept and just emptied. For example, three existing
        /// lists and three tiers passed only clears the three lists.
        /// </summary>
        public void ClearDiceTierDiceListsMods(DiceTier[] diceTiers)
        {
            if(diceTierDiceListsMods.Length != diceTiers.Length)
            {
                diceTierDiceListsMods = new DiceTierDiceList[diceTiers.Length];
                for (int i = 0; i < diceTierDiceListsMods.Length; i++)
                {
                    diceTierDiceListsMods[i] = new DiceTierDiceList(diceTiers[i]);
                }
            }

            for (int i = 0; i < diceTierDiceListsMods.Length; i++)
            {
                diceTierDiceListsMods[i].diceList.Clear();
            }
        }
    }

    /// <summary>
    /// Pairs a tier with its dice; the list starts empty so Add and Clear work without a null
    /// check.
    /// </summary>
    [Serializable]
    public class DiceTierDiceList
    {
        public DiceTier tier;
        public List<Dice> diceList = new List<Dice>();

        public DiceTierDiceList(DiceTier tier)
        {
            this.tier = tier;
        }
    }
}
