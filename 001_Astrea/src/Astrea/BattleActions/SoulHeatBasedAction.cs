/*
 * Wraps another battle action and scales its amount by a soul heat counter, read from a SoulHeat
 * or an EvilSoulHeat asset as isEvilSoulHeatBased chooses. The action is castable only while that
 * counter is positive, and it can reset the counter right after casting.
 */
namespace Astrea.BattleActions
{
    using Astrea.GameElements;
    using NaughtyAttributes;
    using UnityEngine;

    [CreateAssetMenu(fileName = "SoulHeatBasedAction", menuName = "Data/Battle/Battle Actions/Sothis/SoulHeatBased Action")]
    public class SoulHeatBasedAction : BattleAction
    {
        [Header("Soul Heat")]
        [SerializeField] bool resetSoulHeatAfterUse;
        /// <summary>
        /// Only one of soulHeat and evilSoulHeat is shown and read, depending on
        /// isEvilSoulHeatBased.
        /// </summary>
        [SerializeField, HideIf("isEvilSoulHeatBased")] SoulHeat soulHeat;
        [Header("Battle Action")]
        [SerializeField] BattleAction battleAction;
        [Header("Evil Soul Heat")]
        [SerializeField] bool isEvilSoulHeatBased;
        [SerializeField, ShowIf("isEvilSoulHeatBased")] EvilSoulHeat evilSoulHeat;

        public BattleAction BattleAction { get => battleAction; }
        public bool IsEvilSoulHeatBased { get => isEvilSoulHeatBased; }

        public override bool CheckConditionToBeCasted(bool playerHand, DiceOwnerEnum diceOwnerEnum)
        {
            // This checks the same heat counter that GetAmount reads from.
            return (isEvilSoulHeatBased ? evilSoulHeat.EvilSoulHeatCounter : soulHeat.SoulHeatCounter) > 0;
        }

        public int GetAmount(int amount)
        {
            // Example: counter 4 and amount 3 give 12; CastTarget passes 1, so a plain target cast
            // uses the counter alone.
            return (isEvilSoulHeatBased ? evilSoulHeat.EvilSoulHeatCounter : soulHeat.SoulHeatCounter) * amount;
        }

        public override void CastTargetAmount(GameObject target, int amount, GameObject source)
        {
            this.PlaySFX();
            this.SpawnVFX(this.GetVFXOwnerPosition(target), 3f);
            battleAction.CastTargetAmount(target, this.GetAmount(amount), source);

            // The reset comes after the wrapped cast, which has already received the scaled
            // amount.
            if (resetSoulHeatAfterUse)
            {
                if (isEvilSoulHeatBased)
                    evilSoulHeat.ResetSoulHeat();
                else
                    soulHeat.ResetSoulHeat(false, false);
            }
        }

        public override void CastTarget(GameObject target, GameObject source)
        {
            this.CastTargetAmount(target, 1, source);
        }
    }
}
