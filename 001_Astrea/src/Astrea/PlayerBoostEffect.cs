/*
 * A player-side boost that changes how many dice the player draws by the effect amount, and
 * purifies enemies for each die discarded. It keeps the last known amount in oldEffectAmount, so
 * each increase or decrease passes only the difference to the dice hand holder. A gain made during
 * the draw turn is also added to the player's BoostGainedDuringStartOfTurnDiceDrawing counter.
 * Initialize has to run before any increase or decrease, because it seeds oldEffectAmount.
 */
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PlayerBoostEffect", menuName = "Data/Battle/Effects/Player Boost Effect")]
    public class PlayerBoostEffect : Effect
    {
        [Header("Player Boost")]
        [SerializeField] string playerBoostDescriptionID;

        [Header("Purification")]
        [SerializeField] BattleActions.PurifyAction purifyAction;
        [SerializeField] int purifyAmount;
        [SerializeField] BattleActionAreaEnemyOmenLogic battleActionAreaEnemyOmenLogic;

        /// <summary>
        /// NonSerialized keeps this runtime tracker out of the asset's saved data.
        /// </summary>
        [System.NonSerialized] int oldEffectAmount;

        protected override string GetLocalizedDescription()
        {
            return localizationManager.GetLocalizedString(playerBoostDescriptionID) + GetDieDiscardedDuringDrawPhasePurificationDescription();
        }

        public string GetDieDiscardedDuringDrawPhasePurificationDescription()
        {
            string purificationDescription = LanguagesIndexes.RemoveLastIfDotOrCommaAndIfNotJapaneseNorKoreanNorTraditionalChinese(purifyAction.GetActionDescription(purifyAmount).UppercaseFirst());
            // The purify action's description is capitalised, has a trailing dot or comma removed
            // except in Japanese, Korean and Traditional Chinese, and is then placed with the
            // discard phrase into the for-each template on a new line.
            return "\n" + Smart.Format(localizationManager.GetLocalizedForEach(), purificationDescription, localizationManager.GetLocalizedString("DieDiscardedDuringDrawPhase"));
        }

        public override void Initialize(int effectAmount, GameObject effectOwner, GameObject source)
        {
            oldEffectAmount = effectAmount;
            ReferenceSingleton<PlayerDiceHandHolder>.Instance.UpdateDrawDicesAmount(effectAmount);
            BoostGainedDuringStartOfTurnDiceDrawingUpdate(effectAmount);
        }

        private void BoostGainedDuringStartOfTurnDiceDrawingUpdate(int effectAmountToIncrease)
        {
            if (ReferenceSingleton<TurnManager>.Instance.CurrentTurn == ReferenceSingleton<TurnManager>.Instance.DrawTurn)
            {
                ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject.GetComponent<PlayerEffects>().BoostGainedDuringStartOfTurnDiceDrawing += effectAmountToIncrease;
            }
        }

        public override void EffectIncreased(int effectAmount, GameObject effectOwner, GameObject source)
        {
            // Example: when oldEffectAmount is 2 and the new amount is 5, 3 draw dice are added
            // and 5 is stored.
            var oldEffectAmountDifference = effectAmount - oldEffectAmount;
            ReferenceSingleton<PlayerDiceHandHolder>.Instance.UpdateDrawDicesAmount(oldEffectAmountDifference);
            oldEffectAmount = effectAmount;
            BoostGainedDuringStartOfTurnDiceDrawingUpdate(oldEffectAmountDifference);
        }

        public override void EffectDecreased(int effectAmount, GameObject effectOwner)
        {
            // Decreases pass a negative difference (going from 5 to 3 gives -2), but unlike
            // increases they leave the start-of-turn counter alone.
            var oldEffectAmountDifference = effectAmount - oldEffectAmount;
            ReferenceSingleton<PlayerDiceHandHolder>.Instance.UpdateDrawDicesAmount(oldEffectAmountDifference);
            oldEffectAmount = effectAmount;
        }

        public void ActivatePlayerBoostPurification(int diceDiscardedAmount, GameObject effectOwner, bool removeBoost)
        {
            // Purification scales with discards: a purifyAmount of 2 with 3 dice discarded hands 6
            // to the omen logic. Passing removeBoost as true then removes this effect from the
            // owner.
            battleActionAreaEnemyOmenLogic.ActivateOmen(null, purifyAmount * diceDiscardedAmount);
            if (removeBoost)
            {
                effectOwner.GetComponent<UnitEffects>().RemoveEffect(this, true);
            }
        }
    }
}
