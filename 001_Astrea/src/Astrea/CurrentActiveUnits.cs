/*
 * A battle-wide ScriptableObject that gathers the active units into one list and runs effect
 * queries over their UnitEffects components. The list holds the companions, then the player, then
 * the corrupted animals. Every query starts from GetCurrentActiveUnits, which builds a new List on
 * each call, so a query never sees changes another query made to its own list. The two aura
 * counters log and skip null entries, while the other queries call GetComponent on every entry
 * directly. EveryTargetHasIndigoRite also changes state, because a successful check strips the
 * effect from every unit.
 */
namespace Astrea
{
    using GalreNia.Variables;
    using System.Collections.Generic;
    using UnityEngine;

    [CreateAssetMenu(fileName = "CurrentActiveUnits", menuName = "Data/Battle/Current Active Units")]
    public class CurrentActiveUnits : ScriptableObject
    {
        [Header("Units")]
        [SerializeField] private CurrentCompanions currentCompanions;
        [SerializeField] private CurrentCorruptedAnimals currentCorruptedAnimals;

        [SerializeField] private GameObjectReference playerGameObjectReference;

        public CurrentCompanions CurrentCompanions => currentCompanions;
        public CurrentCorruptedAnimals CurrentCorruptedAnimals => currentCorruptedAnimals;
        public GameObject PlayerGameObject => playerGameObjectReference.value;

        /// <summary>
        /// Order matters: companions come first, then the player, then corrupted animals, and
        /// IsUnitWithElectrostaticField returns the first match in this order. The player entry is
        /// read from the BattleHandler singleton at call time, not from playerGameObjectReference,
        /// which backs PlayerGameObject.
        /// </summary>
        public List<GameObject> GetCurrentActiveUnits()
        {
            List<GameObject> currentActiveUnits = new List<GameObject>();
            currentActiveUnits.AddRange(currentCompanions.ActiveCompanions);
            currentActiveUnits.Add(ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject);
            currentActiveUnits.AddRange(currentCorruptedAnimals.activeCorruptedAnimals);
            return currentActiveUnits;
        }

        /// <summary>
        /// Each unit adds at most one to the result. For example, two companions with the aura and
        /// a player without it give 2.
        /// </summary>
        public int IsHypersensitiveAuraEffectActiveGetAmount()
        {
            int currentHyperSensitiveAuraValue = 0;
            var currentActiveUnits = GetCurrentActiveUnits();
            for (int i = 0; i < currentActiveUnits.Count; i++)
            {
                // A null entry is logged and skipped, so one missing unit does not throw out of
                // the count.
                if (currentActiveUnits[i] == null)
                {
                    Debug.Log("----------------------currentActiveUnits[i] is null when it shouldnt------------------------");
                    continue;
                }
                if (currentActiveUnits[i].GetComponent<UnitEffects>().IsHypersensitiveAuraEffectActive())
                {
                    currentHyperSensitiveAuraValue++;
                }
            }

            return currentHyperSensitiveAuraValue;
        }

        public int IsDarknessAuraEffectActiveGetAmount()
        {
            int count = 0;
            var currentActiveUnits = GetCurrentActiveUnits();
            for (int i = 0; i < currentActiveUnits.Count; i++)
            {
                if(currentActiveUnits[i] == null)
                {
                    Debug.Log("----------------------currentActiveUnits[i] is null when it shouldnt------------------------");
                    continue;
                }
                // Each unit adds the integer it reports, so a single unit can add more than one.
                // For example, units reporting 2, 0 and 1 give 3.
                count += currentActiveUnits[i].GetComponent<UnitEffects>().IsDarknessAuraEffectActive();
            }

            return count;
        }

        /// <summary>
        /// Returns the first unit in list order that has an electrostatic field, leaving out the
        /// given owner, or null if none has one. Remove drops only the first occurrence of the
        /// owner.
        /// </summary>
        public GameObject IsUnitWithElectrostaticField(GameObject removeEffectOwnerGameObject = null)
        {
            //we need a new list because removing if effectOwnerGamObject is not null that the owner will no longer be an active Unit
            List<GameObject> units = GetCurrentActiveUnits().Duplicate();

            if (removeEffectOwnerGameObject != null)
            {
                units.Remove(removeEffectOwnerGameObject);
            }

            for (int i = 0; i < units.Count; i++)
            {
                if (units[i].GetComponent<UnitEffects>().IsElectrostaticField())
                {
                    return units[i];
                }
            }

            return null;
        }

        /// <summary>
        /// check if all targets have indigo rite active on them
        /// </summary>
        /// <returns></returns>
        public bool EveryTargetHasIndigoRite(Effect indigoRite)
        {
            // This is a two-pass check. The first pass stops at the first unit without the effect.
            // The second pass runs only when every unit has it and removes it from all of them, so
            // a true result consumes the effect. With no active units the first loop never runs,
            // and the method returns true.
            List<GameObject> activeUnits = GetCurrentActiveUnits();
            bool hasIndigoRiteEffect = true;

            for (int i = 0; i < activeUnits.Count; i++)
            {
                if (!activeUnits[i].GetComponent<UnitEffects>().IsEffectActive(indigoRite, false))
                {
                    hasIndigoRiteEffect = false;
                    break;
                }
            }

            if (hasIndigoRiteEffect)
            {
                for (int i = 0; i < activeUnits.Count; i++)
                {
                    activeUnits[i].GetComponent<UnitEffects>().IsEffectActiveRemoveEffect(indigoRite);
                }
            }

            return hasIndigoRiteEffect;
        }

        /// <summary>
        /// this function return true if any is target has the effect
        /// </summary>
        /// <param name="effect"></param>
        /// <returns></returns>
        public bool IsAnyTargetWithEffect(Effect effect)
        {
            // Stops at the first unit with the effect and returns false for an empty list.
            List<GameObject> activeUnits = GetCurrentActiveUnits();
            for (int i = 0; i < activeUnits.Count; i++)
            {
                if (activeUnits[i].GetComponent<UnitEffects>().IsEffectActive(effect, false))
                {
                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// this function return the amount of targets that have the parameter effect
        /// </summary>
        /// <param name="effect"></param>
        /// <returns></returns>
        public int TargetWithEffectAmount(Effect effect)
        {
            // Uses the same IsEffectActive(effect, false) test as IsAnyTargetWithEffect, so this
            // count is above zero exactly when that method returns true.
            int targetWithEffectAmount = 0;
            List<GameObject> activeUnits = GetCurrentActiveUnits();
            for (int i = 0; i < activeUnits.Count; i++)
            {
                if (activeUnits[i].GetComponent<UnitEffects>().IsEffectActive(effect, false))
                {
                    targetWithEffectAmount++;
                }
            }

            return targetWithEffectAmount;
        }
    }
}
