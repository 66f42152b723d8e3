/*
 * Moves an incoming corruption amount onto one randomly chosen active companion that isn't
 * defeated, and reports whether it did. With no companions, or with all of them defeated, it
 * returns false and corrupts no one. Otherwise it runs the given unit's effect check for this
 * effect, corrupts the chosen companion and returns true.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "NegativeFieldEffect", menuName = "Data/Battle/Effects/Hevelius/NegativeField Effect")]
    public class NegativeFieldEffect : Effect
    {
        [Header("Negative Field Effect")]
        [SerializeField] private CurrentCompanions currentCompanions;

        public bool RedirectCorruption(UnitEffects unitEffects, int corruptAmount, GameObject source)
        {
            if (currentCompanions.ActiveCompanions.Count == 0) //there's no companion in battle
            {
                return false;
            }
            // Filtering out defeated companions first keeps PickRandom from receiving an empty
            // list and keeps corruption off defeated companions.
            List<CorruptionStats> nonDefeatedCompanions = new();
            for (int i = 0; i < currentCompanions.ActiveCompanions.Count; i++)
            {
                CorruptionStats companionCorruptionStats = currentCompanions.ActiveCompanions[i].GetComponent<CorruptionStats>();

                if (!companionCorruptionStats.IsDefeated())
                {
                    nonDefeatedCompanions.Add(companionCorruptionStats);
                }
            }
            if (nonDefeatedCompanions.Count == 0)
            {
                return false;
            }

            unitEffects.IsEffectActive(this, true, true);
            nonDefeatedCompanions.PickRandom().Corrupt(corruptAmount, source);
            return true;
        }
    }
}
