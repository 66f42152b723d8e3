/*
 * Keeps the list of corrupted animals active in the current battle on a ScriptableObject asset
 * that battle code reads and writes. It answers queries over that list: whether enemies remain,
 * which one is the corruption source, which to target by corruption, and which carry given
 * effects. Each query reads components off the listed GameObjects with GetComponent on every call.
 * The list is emptied only by ClearActiveCorruptedAnimals, which both OnReset and
 * StoreAllCorruptedAnimals call; the store path first returns each animal to the pool. Targeting
 * picks break ties randomly through PickRandom.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "CurrentCorruptedAnimals", menuName = "Data/Battle/Corrupted Animals/Current Corrupted Animals")]
    public class CurrentCorruptedAnimals : ScriptableObject
    {
        /// <summary>
        /// Supplies the battle kind that IsAnyEnemyActive branches on.
        /// </summary>
        [SerializeField] private MapHandler mapHandler;

        /// <summary>
        /// Public, so other code adds and reads entries; order matters to GetCorruptionSource,
        /// which keeps the last match, and to CorruptedAssemblerElevators, which checks index 0.
        /// </summary>
        public List<GameObject> activeCorruptedAnimals = new List<GameObject>();

        public void ClearActiveCorruptedAnimals()
        {
            Debug.Log("!!!!!!!!!!!!!!!!!!!!!!!!ClearActiveCorruptedAnimals!!!!!!!!!!!!!!!!!!");           
            activeCorruptedAnimals.Clear();
        }

        public void OnReset()
        {
            ClearActiveCorruptedAnimals();
        }

        public bool IsAnyEnemyActive()
        {
            if (mapHandler.BossBattle || mapHandler.CorruptedOracleBattle)
            {
                // On Astrea's Heart with exactly three animals, enemies remain until all three are
                // either defeated or have infinity corruption; e.g. two defeated and one infinite
                // gives a count of 3 and returns false.
                if(mapHandler.BossBattle && mapHandler.IsOnAstreasHeart)
                {
                    if(activeCorruptedAnimals.Count == 3)
                    {
                        int defeatedEnemyCount = 0;
                        for (int i = 0; i < activeCorruptedAnimals.Count; i++)
                        {
                            var activeCorruptedAnimalCorruptionStats = activeCorruptedAnimals[i].GetComponent<CorruptedAnimalCorruptionStats>();
                            if (activeCorruptedAnimalCorruptionStats.IsDefeated() ||
                                activeCorruptedAnimalCorruptionStats.InfinityCorruption)
                            {
                                defeatedEnemyCount++;
                            }
                        }

                        return defeatedEnemyCount < 3;
                    }else
                    {
                        return activeCorruptedAnimals.Count > 0;
                    }
                }
                else
                {
                    // In other boss or oracle battles the fight is live only while a corruption
                    // source is in the list.
                    return GetCorruptionSource() != null;
                }      
            }
  
            // Outside boss and oracle battles any listed animal counts, defeated or not.
            return activeCorruptedAnimals.Count > 0;
        }

        /// <summary>
        /// Null entries are skipped; for the rest, dice are stored and the end-of-battle removal
        /// callbacks fired before the object goes back to the pool, and the list is emptied last.
        /// </summary>
        public void StoreAllCorruptedAnimals()
        {
            Debug.Log("StoreAllCorruptedAnimals");
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                if (activeCorruptedAnimals[i] != null)
                {
                    activeCorruptedAnimals[i].GetComponent<UnitsDiceActivation>().StoreDice();
                    activeCorruptedAnimals[i].GetComponent<UnitEffects>().ActivateOnRemoveEffectEndOfBattleCallback();
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(activeCorruptedAnimals[i]);
                }  
            }
            ClearActiveCorruptedAnimals();
        }
        
        /// <summary>
        /// Both start-of-battle SFX checks stop at the first animal whose initializer answers true.
        /// </summary>
        public bool IsAnyEnemyWithStartOfBattleSFXPlayIt()
        {
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                if (activeCorruptedAnimals[i].GetComponent<CorruptedAnimalInitializer>().EnemyHasStartOfBattleSFXPlayIt())
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsAnyEnemyWithStartOfBattleSFX()
        {
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                if (activeCorruptedAnimals[i].GetComponent<CorruptedAnimalInitializer>().EnemyHasStartOfBattleSFX())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Scans the whole list and keeps the last animal flagged as corruption source, or null if
        /// none is.
        /// </summary>
        public GameObject GetCorruptionSource()
        {
            GameObject corruptionSource = null;
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                if (activeCorruptedAnimals[i].GetComponent<CorruptedAnimalCorruptionStats>().CorruptedAnimalData.CorruptionSource)
                {
                    corruptionSource = activeCorruptedAnimals[i];
                }
            }

            return corruptionSource;
        }

        public List<GameObject> GetCorruptedAnimalsNotCorruptionSource()
        {
            List<GameObject> corruptedAnimals = new();
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                if (!activeCorruptedAnimals[i].GetComponent<CorruptedAnimalCorruptionStats>().CorruptedAnimalData.CorruptionSource)
                {
                    corruptedAnimals.Add(activeCorruptedAnimals[i]);
                }
            }

            return corruptedAnimals;
        }

        /// <summary>
        /// Animals at zero corruption are skipped, and ties are collected with one picked at
        /// random: corruption [5, 3, 0, 3] keeps the two at 3. Null when the list is empty or every
        /// animal is at zero.
        /// </summary>
        public GameObject GetEnemyWithLowestCorruption()
        {
            List<GameObject> activeCorruptedAnimalsWithLowestCorruption = new();
            float lowestCorruption = 100000;
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                var activeCorruptedAnimalCorruptionStats = activeCorruptedAnimals[i].GetComponent<CorruptedAnimalCorruptionStats>();
                if (activeCorruptedAnimalCorruptionStats.CurrentCorruption < lowestCorruption 
                    && activeCorruptedAnimalCorruptionStats.CurrentCorruption > 0)
                {
                    lowestCorruption = activeCorruptedAnimalCorruptionStats.CurrentCorruption;
                    activeCorruptedAnimalsWithLowestCorruption.Clear();
                    activeCorruptedAnimalsWithLowestCorruption.Add(activeCorruptedAnimals[i]);
                }
                else if (activeCorruptedAnimalCorruptionStats.CurrentCorruption == lowestCorruption)
                {
                    activeCorruptedAnimalsWithLowestCorruption.Add(activeCorruptedAnimals[i]);
                }
            }

            GameObject corruptedAnimalTarget = null;
            if (activeCorruptedAnimalsWithLowestCorruption.Count > 0)
            {
                corruptedAnimalTarget = activeCorruptedAnimalsWithLowestCorruption.PickRandom(true);
            }

            return corruptedAnimalTarget;
        }

        /// <summary>
        /// Only non-source animals are considered, and unlike GetEnemyWithLowestCorruption a minion
        /// at zero corruption can be chosen.
        /// </summary>
        public GameObject GetEnemyWithLowestCorruptionNotCorruptionSource()
        {
            List<GameObject> activeCorruptedAnimalsWithLowestCorruption = new();
            float lowestCorruption = 100000;
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                var activeCorruptedAnimalCorruptionStats = activeCorruptedAnimals[i].GetComponent<CorruptedAnimalCorruptionStats>();
                if (!activeCorruptedAnimalCorruptionStats.CorruptedAnimalData.CorruptionSource)
                {
                    if (activeCorruptedAnimalCorruptionStats.CurrentCorruption < lowestCorruption)
                    {
                        lowestCorruption = activeCorruptedAnimalCorruptionStats.CurrentCorruption;
                        activeCorruptedAnimalsWithLowestCorruption.Clear();
                        activeCorruptedAnimalsWithLowestCorruption.Add(activeCorruptedAnimals[i]);
                    }
                    else if (activeCorruptedAnimalCorruptionStats.CurrentCorruption == lowestCorruption)
                    {
                        activeCorruptedAnimalsWithLowestCorruption.Add(activeCorruptedAnimals[i]);
                    }
                }
            }

            GameObject corruptedAnimalTarget = null;
            if (activeCorruptedAnimalsWithLowestCorruption.Count > 0)
            {
                corruptedAnimalTarget = activeCorruptedAnimalsWithLowestCorruption.PickRandom(true);
            }

            return corruptedAnimalTarget;
        }

        public GameObject GetEnemyWithMostCorruption()
        {
            List<GameObject> activeCorruptedAnimalsWithMostCorruption = new();
            // Starting at -1 lets any animal with corruption of zero or more win the first
            // comparison; [4, 7, 7] yields one of the two at 7 at random.
            float mostCorruption = -1;
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                var activeCorruptedAnimalCorruptionStats = activeCorruptedAnimals[i].GetComponent<CorruptedAnimalCorruptionStats>();
                if (activeCorruptedAnimalCorruptionStats.CurrentCorruption > mostCorruption)
                {
                    mostCorruption = activeCorruptedAnimalCorruptionStats.CurrentCorruption;
                    activeCorruptedAnimalsWithMostCorruption.Clear();
                    activeCorruptedAnimalsWithMostCorruption.Add(activeCorruptedAnimals[i]);
                }
                else if (activeCorruptedAnimalCorruptionStats.CurrentCorruption == mostCorruption)
                {
                    activeCorruptedAnimalsWithMostCorruption.Add(activeCorruptedAnimals[i]);
                }
            }

            GameObject corruptedAnimalTarget = null;
            if (activeCorruptedAnimalsWithMostCorruption.Count > 0)
            {               
                corruptedAnimalTarget = activeCorruptedAnimalsWithMostCorruption.PickRandom(true);
            }

            return corruptedAnimalTarget;
        }

        /// <summary>
        /// Returns at the first animal whose aura check with activation is true; animals after it
        /// are not asked.
        /// </summary>
        public bool IsCorruptedAnimalWithSilencingAuraWithActivation()
        {
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                if (activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().IsSilencingAuraActiveWithActivation())
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsCorruptedAnimalWithSilencingAura()
        {
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                if (activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().IsSilencingAuraActive(false))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same call as IsCorruptedAnimalWithSilencingAura but with true and no early exit, so
        /// every animal is asked and the results are ignored.
        /// </summary>
        public void PlayFeedbackOfCorruptedAnimalWithSilencingAura()
        {
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().IsSilencingAuraActive(true);
            }
        }

        public int GetCorruptedAnimalIndex(GameObject corruptedAnimalGo)
        {
            // -1 when the GameObject is not in the list.
            return activeCorruptedAnimals.IndexOf(corruptedAnimalGo);
        }

        /// <summary>
        /// An empty list counts as all defeated.
        /// </summary>
        public bool IsAllEnemiesDefeated()
        {
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                if (!activeCorruptedAnimals[i].GetComponent<CorruptionStats>().IsDefeated())
                {
                    return false;
                }
            }

            return true;
        }

        public void InstantlyDefeatAllMinions()
        {
            // Loops over a separate list built first, so changes to activeCorruptedAnimals during
            // a defeat do not shift this loop; the corruption source is left alone.
            List<GameObject> corruptedAnimals = GetCorruptedAnimalsNotCorruptionSource();
            for (int i = 0; i < corruptedAnimals.Count; i++)
            {
                var corruptedAnimalCorruptionStats = corruptedAnimals[i].GetComponent<CorruptedAnimalCorruptionStats>();
                corruptedAnimalCorruptionStats.InstantlyDefeatEnemy(true);
            }
        }

        public bool IsAnyEnemyWithEffect(Effect effect)
        {
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                if (activeCorruptedAnimals[i].GetComponent<UnitEffects>().IsEffectActive(effect, false, true))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts, rather than stops at, animals whose UnitEffects report the effect, using the
        /// same flags as IsAnyEnemyWithEffect.
        /// </summary>
        public int GetAmountOfEnemiesWithEffect(Effect effect)
        {
            int enemyAmounts = 0;
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                if (activeCorruptedAnimals[i].GetComponent<UnitEffects>().IsEffectActive(effect, false, true))
                {
                    enemyAmounts++;
                }
            }
            return enemyAmounts;
        }

        public List<DiceInstance> GetEnemiesDiceInstances()
        {
            List<DiceInstance> enemyDiceInstances = new();
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                // Animals under chrysalis or collapsed sun contribute an empty list through their
                // GetDiceInstancesToRoll override.
                enemyDiceInstances.AddRange(activeCorruptedAnimals[i].GetComponent<CorruptedAnimalActivation>().GetDiceInstancesToRoll());
            }
            return enemyDiceInstances;
        }

        public bool IsAphoticInstinctActiveAndWithNoDoom()
        {
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                if (activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().IsAphoticInstinctActiveAndWithNoDoom())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first animal whose UnitEffects report an electrostatic field, or null;
        /// IsCorruptedAnimalWithHornetDust works the same way.
        /// </summary>
        public GameObject IsCorruptedAnimalWithElectrostaticField()
        {
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                if (activeCorruptedAnimals[i].GetComponent<UnitEffects>().IsElectrostaticField())
                {
                    return activeCorruptedAnimals[i];
                }
            }
            return null;
        }

        public GameObject IsCorruptedAnimalWithHornetDust()
        {
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                if (activeCorruptedAnimals[i].GetComponent<UnitEffects>().IsHornetDust())
                {
                    return activeCorruptedAnimals[i];
                }
            }
            return null;
        }

        public bool IsAnyEnemyWithAffliction()
        {
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                if (activeCorruptedAnimals[i].GetComponent<UnitEffects>().IsAfflictionActiveGetAmount() > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts animals whose affliction amount is at least the argument, e.g. amounts [0, 2, 5]
        /// with 2 gives 2.
        /// </summary>
        public int GetEnemiesWithAtLeastXAfflictionAmount(int afflictionToCompareAmount)
        {
            int activeCorruptedAnimalWithAffliction = 0;
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                if (activeCorruptedAnimals[i].GetComponent<UnitEffects>().IsAfflictionActiveGetAmount() >= afflictionToCompareAmount)
                {
                    activeCorruptedAnimalWithAffliction++;
                }
            }
            return activeCorruptedAnimalWithAffliction;
        }

        /// <summary>
        /// Stops at the first animal whose Dice Gorger check with at least one amount is true.
        /// </summary>
        public bool IsDiceGorgerActiveWithAtLeastOneAmount()
        {
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                if (activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().IsDiceGorgerActiveWithAtLeastOneAmount())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first positive Dusky Conversion amount found, not a total, or 0 if none.
        /// </summary>
        public int IsAnyWithEnemyDuskyConversionGetAmount()
        {
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                int enemyDuskyConversionAmount = activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().IsDuskyConversionActive();
                if (enemyDuskyConversionAmount > 0)
                {
                    return enemyDuskyConversionAmount;
                }
            }
            return 0;
        }

        /// <summary>
        /// Calls the check on every animal with no early exit and discards the results.
        /// </summary>
        public void IsAnyWithEnemyDeepnessPresenceWithActivation()
        {
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().IsDeepnessPresenceActiveWithActivation();
            }
        }

        /// <summary>
        /// Asks each animal to check the given die against its cursed sands and stops at the first
        /// true answer.
        /// </summary>
        public bool IsAnyWithEnemyCursedSandsCheckCursedSands(DiceInstance diceInstance)
        {
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                if (activeCorruptedAnimals[i].GetComponent<CorruptedAnimalEffects>().IsEnemyCursedSandsCheckCursedSands(diceInstance))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Leaves out the effect owner and animals with infinity corruption; e.g. the owner plus
        /// one infinite animal out of four leaves two.
        /// </summary>
        public List<GameObject> GetEnemiesNotInfinityCorruptionAndNotEffectOwner(GameObject effectOwner)
        {
            List<GameObject> activeCorruptedAnimalWithAffliction = new();
            for (int i = 0; i < activeCorruptedAnimals.Count; i++)
            {
                var activeCorruptedAnimal = activeCorruptedAnimals[i];
                if (activeCorruptedAnimal != effectOwner)
                {
                    if (!activeCorruptedAnimal.GetComponent<CorruptedAnimalCorruptionStats>().InfinityCorruption)
                    {
                        activeCorruptedAnimalWithAffliction.Add(activeCorruptedAnimal);
                    }
                }
            }
            return activeCorruptedAnimalWithAffliction;
        }
    }
}
