/*
 * Computes the sands-of-time gain by scanning every active unit for two configured effects. A unit
 * with exactly one of them contributes the fixed per-effect amount, and a unit with both
 * contributes the incoming amount instead. A unit with neither contributes nothing, and the
 * per-unit values are summed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "SyphonHourglassAction", menuName = "Data/Battle/Battle Actions/Sothis/SyphonHourglass Action")]
    public class SyphonHourglassAction : GainSandsOfTimeBasedAction
    {
        [Header("Syphon Hourglass")]
        [SerializeField] private AfflictionReliefEffect reliefEffect;
        [SerializeField] private AfflictionReliefEffect afflictionEffect;
        [SerializeField] private CurrentActiveUnits currentActiveUnits;
        [SerializeField] private int oneEffectSandsOfTimeAmount;
        public int OneEffectSandsOfTimeAmount { get => oneEffectSandsOfTimeAmount; }

        public override int GetSandsOfTimeAmount(int amount = 0)
        {
            int currentSandsOfTimeAmount = 0;

            List<GameObject> currentActiveUnitsList = currentActiveUnits.GetCurrentActiveUnits();

            for (int i = 0; i < currentActiveUnitsList.Count; i++)
            {
                UnitEffects currentActiveUnitsListUnitEffects = currentActiveUnitsList[i].GetComponent<UnitEffects>();

                int unitSandsOfTimeAmount = 0;

                if (currentActiveUnitsListUnitEffects.IsEffectActive(reliefEffect, false, true))
                {
                    unitSandsOfTimeAmount += oneEffectSandsOfTimeAmount;
                }

                if (currentActiveUnitsListUnitEffects.IsEffectActive(afflictionEffect, false, true))
                {
                    unitSandsOfTimeAmount += oneEffectSandsOfTimeAmount;
                }

                // When both effects are present the doubled value is replaced, not added to. With
                // a per-effect amount of 2 and an amount of 5, a unit with one effect adds 2 and a
                // unit with both adds 5. If the per-effect amount is 0, every unit matches this
                // check and adds amount.
                if (unitSandsOfTimeAmount == oneEffectSandsOfTimeAmount * 2)
                {
                    unitSandsOfTimeAmount = amount;
                }

                // On the inherited no-amount cast, amount is 0, so units carrying both effects add
                // nothing.
                currentSandsOfTimeAmount += unitSandsOfTimeAmount;
            }

            return currentSandsOfTimeAmount;
        }
    }
}
