/*
 * Holds the stats for one companion level: max corruption, starting effects and the companion's
 * die. It is serializable so authored levels can be edited inside CompanionData. The constructor
 * lets modded levels be built at runtime with the same shape.
 */
using DisplayInspector;
using NaughtyAttributes;
using System;
using UnityEngine;

namespace Astrea
{
    [System.Serializable]
    public class CompanionLevel
    {
        [Header("Stats")]
        [HorizontalLine(2f, EColor.Black), SerializeField] private int maxCorruption;
        
        [Header("Dice")]
        [HorizontalLine(2f, EColor.Black), SerializeField, DisplayInspector.DisplayInspector(true)] private CompanionDice companionDice;

        public int MaxCorruption => maxCorruption;

        /// <summary>
        /// Defaults to an empty array rather than null, so callers can iterate it without a check.
        /// </summary>
        [SerializeField] private StartingEffect[] startingEffects = new StartingEffect[0];
        public StartingEffect[] StartingEffects => startingEffects;
        [SerializeField] public CompanionDice CompanionDice => companionDice;

        public CompanionLevel(int maxCorruption, StartingEffect[] startingEffects, CompanionDice companionDice)
        {
            this.maxCorruption = maxCorruption;
            this.startingEffects = startingEffects;
            this.companionDice = companionDice;
        }
    }
}
