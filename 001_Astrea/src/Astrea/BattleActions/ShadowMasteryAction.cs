/*
 * Applies one self-doom through targetToApplyEffectLogic, then counts Corrupt slots in the
 * player's hand. When the count times the configured multiplier is positive, it applies more doom
 * scaled by the cast amount and purifies scaled by the multiplier. Both amounts come from the same
 * slot count, computed twice by near-identical loops.
 */
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "ShadowMasteryAction", menuName = "Data/Battle/Battle Actions/Moonie/ShadowMastery Action")]
    public class ShadowMasteryAction : DiceOnHandBasedPurifyAction
    {
        [Header("Shadow Ritual Specifics")]
        [SerializeField] private DefaultEffectAction playerSelfDoomAction;

        [SerializeField] private OmenLogic targetToApplyEffectLogic;

        [SerializeField] private int multiplier;

        public DefaultEffectAction PlayerSelfDoomAction { get { return playerSelfDoomAction; } }
        public int Multiplier { get { return multiplier; } }

        public override void CastAmount(int amount, GameObject source)
        {
            // This first single doom is applied even when the hand holds no Corrupt slots.
            targetToApplyEffectLogic.ActivateOmen(playerSelfDoomAction, 1, null, source);

            // The argument is ignored by the override, which scales by the multiplier field
            // instead.
            int normalPurifyAmount = GetPurifyAmount(0);

            if (normalPurifyAmount > 0)
            {
                // Extra doom and the purify only happen when the slot count and the multiplier are
                // both positive. For example, 3 slots with a multiplier of 2 and amount 1 give 3
                // doom and 6 purify.
                targetToApplyEffectLogic.ActivateOmen(playerSelfDoomAction, GetDoomAmount(amount), null, source);
                targetToPurifyLogic.ActivateOmen(purifyAction, normalPurifyAmount, null, source);
            }

            ResetVariables();
        }

        /// <summary>
        /// First slot and enabled second slot each count, so one die can add 2; the result is count
        /// × multiplier.
        /// </summary>
        public override int GetPurifyAmount(int amount)
        {
            int corruptSlotCount = 0;

            for (int i = 0; i < ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount(); i++)
            {
                DiceInstance diceInstance = ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInstanceFromHand(i);

                if (diceInstance.ActionFace.BattleAction is CorruptAction)
                {
                    corruptSlotCount++;
                }

                if (diceInstance.ActionFace.EnableSecondAction && diceInstance.ActionFace.SecondBattleAction is CorruptAction)
                {
                    corruptSlotCount++;
                }
            }

            return corruptSlotCount * multiplier;
        }

        /// <summary>
        /// Same slot count as GetPurifyAmount, but scaled by the amount argument rather than the
        /// multiplier.
        /// </summary>
        public int GetDoomAmount(int amount)
        {
            int corruptSlotCount = 0;

            for (int i = 0; i < ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInHandAmount(); i++)
            {
                DiceInstance diceInstance = ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDiceInstanceFromHand(i);

                if (diceInstance.ActionFace.BattleAction is CorruptAction)
                {
                    corruptSlotCount++;
                }

                if (diceInstance.ActionFace.EnableSecondAction && diceInstance.ActionFace.SecondBattleAction is CorruptAction)
                {
                    corruptSlotCount++;
                }
            }

            return corruptSlotCount * amount;
        }
    }
}
