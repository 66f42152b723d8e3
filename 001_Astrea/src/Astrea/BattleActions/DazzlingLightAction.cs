/*
 * Doubles the value of every Confuse slot in the player's hand, then purifies in proportion to how
 * many Confuse slots there are. CastTargetAmount appends the hand to the inherited diceList.
 * DefaultCast computes the purify amount, doubles matching slot values, refreshes and animates the
 * changed dice, casts secondPurifyAction and activates the purify omen. It then calls
 * ResetVariables.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "DazzlingLightAction", menuName = "Data/Battle/Battle Actions/Austra/DazzlingLight Action")]
    public class DazzlingLightAction : DiceOnHandBasedPurifyAction
    {
        [SerializeField] protected PurifyAction secondPurifyAction;

        [SerializeField] protected OmenLogic secondPurifyOmenLogic;

        public PurifyAction SecondPurifyAction { get { return secondPurifyAction; } }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            diceList.AddRange(playerDiceHand);

            DefaultCast(target, amount, source);
        }

        private void DefaultCast(GameObject target, int amount, GameObject source)
        {
            // Computed before the doubling loop. Doubling values does not change the slot count
            // anyway; for example, 3 Confuse slots with amount 2 gives 6.
            int normalPurifyAmount = GetPurifyAmount(amount);

            for (int i = 0; i < diceList.Count; i++)
            {
                bool changeDice = false;

                DiceInstance diceInstance = diceList[i];

                if (diceInstance.ActionFace.BattleAction is ConfuseAction)
                {
                    // Each matching slot's value is doubled on every cast, so a 4 becomes 8 and
                    // then 16 on a second cast.
                    diceInstance.ActionFace.ActionValue *= 2;
                    changeDice = true;
                }

                if (diceInstance.ActionFace.EnableSecondAction && diceInstance.ActionFace.SecondBattleAction is ConfuseAction)
                {
                    diceInstance.ActionFace.SecondActionValue *= 2;
                    changeDice = true;
                }
                
                if (changeDice)
                {
                    if (IsSecondVFXEnabled())
                    {
                        GameObject secondVFX = GetSecondVFX();
                        secondVFX.GetComponent<ParticleFollower>().Initialize(diceInstance);
                    }

                    diceInstance.UpdateDiceFace();
                    // Only changed dice are sent back to their hand position, using their index in
                    // diceList.
                    SetDiceInstanceGoBackToOriginalPositionAnimation(false, i, diceInstance, null, false);
                }
            }

            // The VFX spawns unconditionally, while the SFX plays only when VFX is enabled.
            SpawnVFX();

            if (IsVFXEnabled())
            {
                PlaySFX();
            }

            secondPurifyAction.CastTargetAmount(target, amount, source);

            // With no Confuse slots, or a non-positive amount, the omen is not activated, but
            // secondPurifyAction has already been cast.
            if (normalPurifyAmount > 0)
            {
                targetToPurifyLogic.ActivateOmen(purifyAction, normalPurifyAmount, null, source);
            }

            ResetVariables();
        }

        /// <summary>
        /// Counts the first slot and the enabled second slot separately, so a die with Confuse on
        /// both counts twice. For example, two such dice with amount 3 give 4 × 3 = 12.
        /// </summary>
        public override int GetPurifyAmount(int amount)
        {
            int confuseSlotCount = 0;

            for (int i = 0; i < playerDiceHand.Count; i++)
            {
                DiceInstance diceInstance = playerDiceHand[i];

                if (diceInstance.ActionFace.BattleAction is ConfuseAction)
                {
                    confuseSlotCount++;
                }

                if (diceInstance.ActionFace.EnableSecondAction && diceInstance.ActionFace.SecondBattleAction is ConfuseAction)
                {
                    confuseSlotCount++;
                }
            }

            return confuseSlotCount * amount;
        }
    }
}
