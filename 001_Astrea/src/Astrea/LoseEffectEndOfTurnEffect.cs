/*
 * Describes an effect that reduces a linked effect at the end of a turn. A flag chooses between
 * the player's turn and the enemies' turn. The turn phrase comes first, then the linked effect's
 * decrease text with its first letter lower-cased.
 */
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "InspiredEffect", menuName = "Data/Battle/Effects/Moonie/Inspired Effect")]

    public class LoseEffectEndOfTurnEffect : Effect
    {
        [SerializeField] protected Effect effect;
        [SerializeField] private bool atTheEndOfPlayerTurn = default;

        public override string GetEffectDescription(int amount, GameObject effectOwner = null)
        {
            string atTheEndOfSideTurnDescription = atTheEndOfPlayerTurn ? localizationManager.GetLocalizedAtTheEndOfYourTurn(true) : localizationManager.GetLocalizedAtTheEndOfEnemiesTurn(true);

            // The no-value and unlockables cases both show X instead of a number, formatted
            // through FormattedDescriptionReplacedWithX.
            if (amount == EffectsValues.NO_VALUE || amount == EffectsValues.UNLOCKABLES_VALUE)
            {
                string decreaseEffect = localizationManager.GetLocalizedDecreaseEffect(effect, GetNumberToReplaceWithX(), false).LowercaseFirst();
                return atTheEndOfSideTurnDescription + FormattedDescriptionReplacedWithX(decreaseEffect);
            }

            return atTheEndOfSideTurnDescription + localizationManager.GetLocalizedDecreaseEffect(effect, amount, false).LowercaseFirst();
        }
    }
}
