/*
 * When a dice reward is granted, gives extra copies of that die and plays the gain-dice animation
 * for them. The modifier registers itself on the manager so that
 * CheckStellarParadoxRunModifierGainAdditionalDiceOnDiceRewardInstance can forward to it.
 */
using System.Collections.Generic;
using GalreNia;
using UnityEngine;

namespace Astrea.RunModifiers
{
	[CreateAssetMenu(fileName = "StellarParadoxRunModifier", menuName = "Data/RunModifiers/StellarParadoxRunModifier", order = 0)]
    public class StellarParadoxRunModifier : RunModifier
    {
        [Header("Gain Dice Animation")]
        [SerializeField] private GainDiceAnimation gainDiceAnimation;
        
        #region RunModifier Implementation

        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.StellarParadoxRunModifier = this;
        }

        #endregion

        #region Custom

        /// <summary>
        /// The inventory count rises at once by runModifierVariableAmount. A list holding the same
        /// die that many times is then animated after TimeBetweenDice. For example, 2 adds two to
        /// the count and animates [dice, dice]. Zero adds nothing and animates an empty list.
        /// </summary>
        public void GainAdditionalDiceOnDiceRewardInstance(Vector3 spawnPosition, Dice dice, PlayerDiceInventoryData allDicePool)
        {
            allDicePool.IncreaseDiceAmount(dice, runModifierVariableAmount);
            
            List<Dice> additionalDie = new List<Dice>();

            for (int i = 0; i < runModifierVariableAmount; i++)
            {
                additionalDie.Add(dice);
            }
	
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, gainDiceAnimation.TimeBetweenDice, () =>
            {
                ReferenceSingleton<CoroutineHandler>.Instance.Run(
                    gainDiceAnimation.GetRewards(additionalDie, allDicePool, null, null,
                        spawnPosition, true, true));
            });
        }

        #endregion
    }
	
    /// <summary>
    /// Its only constructor is private, so only members of this class can create instances.
    /// </summary>
    public class StellarParadoxVariables
    {
        public Vector2 spawnPosition;
        public bool triggerStellarParadox;

        private StellarParadoxVariables()
        {
        }
    }
}
