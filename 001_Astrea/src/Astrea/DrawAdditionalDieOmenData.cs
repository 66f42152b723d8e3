/*
 * Adds dice to or removes dice from the player's draw through a delegate registered on
 * StartBattleStartEndTurnOmensHandler, on top of the inherited start-of-battle behaviour. The
 * NoStartOfBattle pair lets other omens reuse only the die part, with their own amount and their
 * own delegate field. That field is passed by ref so the registered delegate can later be removed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;
using System;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DrawAdditionalDieOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/DrawAdditionalDieOmenData")]
    public class DrawAdditionalDieOmenData : OnStartOfBattleOmenData
    {
        [Header("DrawAdditionalDie Omen")]
        [SerializeField] protected int additionalDieAmount = 1;

        private Func<int> drawAdditionalDieOmenAction;

        public override void Initialize(OmenInstance omenInstance)
        {
            base.Initialize(omenInstance);

            InitializeNoStartOfBattle(omenInstance, additionalDieAmount, ref drawAdditionalDieOmenAction);  
        }

        public void InitializeNoStartOfBattle(OmenInstance omenInstance, int externalAdditionalDieAmount, ref Func<int> externalOmenAction)
        {
            // The closure captures the amount, so each registered delegate keeps returning the
            // value it was given.
            externalOmenAction = () =>
            {
                return externalAdditionalDieAmount;
            };

            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.DrawAdditionalDieOmenActions.Add(externalOmenAction);

            //Called in last just to update the visuals since multiple omens can change the value
            ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDrawDiceAmountWithOmensModifiers();
        }

        //Called when Omen is destroyed
        public override void OmenRemoved()
        {
            base.OmenRemoved();
            OmenRemovedNoStartOfBattle(ref drawAdditionalDieOmenAction);
        }

        public void OmenRemovedNoStartOfBattle(ref Func<int> externalOmenAction)
        {
            ReferenceSingleton<StartBattleStartEndTurnOmensHandler>.Instance.DrawAdditionalDieOmenActions.Remove(externalOmenAction);
        }

        //Called when the Omen needs to have the actions description converted
        public override string OmenConvertedDescription()
        {
            string restOfDescription = base.OmenConvertedDescription();
            // Positive amounts put the add-die line first; zero or negative amounts put the
            // subtract-die line last.
            if(additionalDieAmount > 0)
            {
                return GetDrawAdditionalDieDescription(additionalDieAmount) + "\n" + restOfDescription;
            }
            else
            {
                return restOfDescription + "\n" + GetDrawAdditionalDieDescription(additionalDieAmount);
            } 
        }

        /// <summary>
        /// The sign picks add or subtract text and the absolute value fills it: -2 gives the
        /// subtract text with 2.
        /// </summary>
        public string GetDrawAdditionalDieDescription(int externalAdditionalDieAmount)
            => Smart.Format(externalAdditionalDieAmount > 0 ? ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedAddDie()
            : ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedSubtractDie(), Mathf.Abs(externalAdditionalDieAmount));
    }
}
