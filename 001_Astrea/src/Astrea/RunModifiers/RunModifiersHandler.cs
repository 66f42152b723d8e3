/*
 * Asset that holds the full catalogue of run modifiers and the currently active set, and draws a
 * random set for a new run. GetRandomizedRunModifiers first draws one or two GOOD modifiers. It
 * then fills the remaining count from a bag of two BAD and two NEUTRAL type slots. Every pick
 * removes the modifiers listed in its RunModifiersToMute from the pools still being drawn from.
 * GetRunModifier finds a catalogue entry by asset name, ignoring case and spaces.
 */
using System.Collections.Generic;
using DG.DemiLib;
using Doozy.Runtime.Common.Utils;
using UnityEngine;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "RunModifierHandler", menuName = "Data/RunModifiers/RunModifierHandler", order = 0)]
    public class RunModifiersHandler : ScriptableObject
    {
        [Header("Variables")]
        [SerializeField] private IntRange amountOfRunModifiersRange;
        [SerializeField] private int oneGoodModifierPercentage;

        [Header("Active")]
        public List<RunModifier> ActiveRunModifiers = new List<RunModifier>();

        [Header("List")]
        public List<RunModifier> AllRunModifiersList = new List<RunModifier>();

        #region Custom

        public List<RunModifier> GetRandomizedRunModifiers(bool dailyRun)
        {
            // Two GOOD modifiers by default. A seeded roll at oneGoodModifierPercentage lowers
            // this to one.
            int goodModifiers = 2;
            if (RandomUtilities.RandomChanceWithSeed(oneGoodModifierPercentage))
            {
                goodModifiers = 1;
            }
            
            List<RunModifier> allRunModifiers = new List<RunModifier>();
            
            // Works on a copy with RunModifierOnly entries removed. The BAD and NEUTRAL pools are
            // then drawn from it.
            List<RunModifier> runModifiersWithNoGoodModifiers = GetAllRunModifiersListDuplicatedWithoutRunModifiersOnly();
            runModifiersWithNoGoodModifiers.RemoveAll(runModifier => runModifier.RunModifierType == RunModifierType.GOOD);
            // Modifiers marked DailyRunOnly stay in the pool only when dailyRun is true.
            if (!dailyRun)
            {
                runModifiersWithNoGoodModifiers.RemoveAll(runModifier =>
                    runModifier.DailyRunOnly);
            }
            
            List<RunModifier> goodRunModifiers = GetAllRunModifiersListDuplicatedWithoutRunModifiersOnly();
            goodRunModifiers.RemoveAll(runModifier => runModifier.RunModifierType != RunModifierType.GOOD);
            if (!dailyRun)
            {
                goodRunModifiers.RemoveAll(runModifier =>
                    runModifier.DailyRunOnly);
            }
            
            for (int i = 0; i < goodModifiers; i++)
            {
                // PopRandom takes the pick out of the pool, so the same modifier cannot be drawn
                // twice.
                RunModifier runModifierPicked = goodRunModifiers.PopRandom();
                
                allRunModifiers.Add(runModifierPicked);
                    
                // Muting is applied to both pools, so no later pick can conflict with this one.
                goodRunModifiers.RemoveAll(runModifier => runModifierPicked.RunModifiersToMute.Contains(runModifier));
                runModifiersWithNoGoodModifiers.RemoveAll(runModifier => runModifierPicked.RunModifiersToMute.Contains(runModifier));
            }

            // GOOD picks count toward the total. For example, a range of 3 to 5 with two GOOD
            // picks leaves 1 to 3 more. A total at or below goodModifiers leaves zero or fewer,
            // and the loop below is skipped.
            int amountOfRunModifiers =
                RandomUtilities.RandomIntWithSeed(amountOfRunModifiersRange.min, amountOfRunModifiersRange.max + 1) -
                goodModifiers;
            // Each pick pops one slot from this bag, so at most two BAD and two NEUTRAL modifiers
            // are added.
            List<RunModifierType> runModifierTypes = new List<RunModifierType>();
            runModifierTypes.Add(RunModifierType.BAD);
            runModifierTypes.Add(RunModifierType.BAD);
            runModifierTypes.Add(RunModifierType.NEUTRAL);
            runModifierTypes.Add(RunModifierType.NEUTRAL);
            
            // Each type pool is its own copy, so removals in one pool do not touch the other.
            List<RunModifier> badRunModifiers = runModifiersWithNoGoodModifiers.Duplicate();
            badRunModifiers.RemoveAll(runModifier => runModifier.RunModifierType != RunModifierType.BAD);
            
            List<RunModifier> neutralRunModifiers = runModifiersWithNoGoodModifiers.Duplicate();
            neutralRunModifiers.RemoveAll(runModifier => runModifier.RunModifierType != RunModifierType.NEUTRAL);
            
            for (int i = 0; i < amountOfRunModifiers; i++)
            {
                RunModifierType runModifierTypePicked = runModifierTypes.PopRandom();
                RunModifier runModifierPicked = null;

                if (runModifierTypePicked == RunModifierType.BAD)
                {
                    runModifierPicked = badRunModifiers.PopRandom();
                }
                else if (runModifierTypePicked == RunModifierType.NEUTRAL)
                {
                    runModifierPicked = neutralRunModifiers.PopRandom();
                }
                
                allRunModifiers.Add(runModifierPicked);
                
                badRunModifiers.RemoveAll(runModifier => runModifierPicked.RunModifiersToMute.Contains(runModifier));
                neutralRunModifiers.RemoveAll(runModifier => runModifierPicked.RunModifiersToMute.Contains(runModifier));
            }
            
            return allRunModifiers;
        }

        /// <summary>
        /// Copies the catalogue so that later RemoveAll calls never change the asset's own list.
        /// </summary>
        private List<RunModifier> GetAllRunModifiersListDuplicatedWithoutRunModifiersOnly()
        {
            List<RunModifier> runModifiers = AllRunModifiersList.Duplicate();
            
            runModifiers.RemoveAll(runModifier => runModifier.RunModifierOnly);

            return runModifiers;
        }
        
        public RunModifier GetRunModifier(string runModifierName)
        {
            for (int i = 0; i < AllRunModifiersList.Count; i++)
            {
                // Name matching ignores case and spaces, so "Star Shower" matches an asset named
                // "StarShower". The first match wins, and null is returned when nothing matches.
                if (runModifierName.ToLower().Replace(" ", "") == AllRunModifiersList[i].name.ToLower().Replace(" ", ""))
                {
                    return AllRunModifiersList[i];
                }
            }

            return null;
        }

        #endregion
    }
}
