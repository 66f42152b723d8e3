/*
 * Astrium-triggered omen with two hooks: a modifier on OrionOmensHandler that raises each astrium
 * amount applied by astriumAppliedIncrease, and the astrium-activated action registered by the
 * base class. That action either raises the dice drawn on the draw turn, or draws dice at once and
 * then applies a karma action through its own omen logic.
 */
using Astrea;
using GalreNia.BaseClasses;
using Astrea.BattleActions;
using UnityEngine;
using UnityEngine.Localization.SmartFormat;

namespace Astrea
{
    [CreateAssetMenu(fileName = "GravitationalReagentOmenData", menuName = "Data/Battle/Omens System/Omen Data/Orion/GravitationalReagent Omen Data")]
    public class GravitationalReagentOmenData : AstriumActivatedOmenData
    {
        [Header("Gravitational Reagent Omen")]
        [SerializeField] int astriumAppliedIncrease = 1;
        [SerializeField] CurrentCorruptedAnimals currentCorruptedAnimals;
        [SerializeField] BattleAction karmaAction;
        [SerializeField] int karmaAmount;
        [SerializeField] OmenLogic karmaOmenLogic;

        public override void Initialize(OmenInstance omenInstance)
        {
            base.Initialize(omenInstance);

            // Adds a flat bonus to the incoming amount: with astriumAppliedIncrease 1, an effect
            // amount of 2 becomes 3.
            ReferenceSingleton<OrionOmensHandler>.Instance.GravitationalReagentOmenAction = (effectAmount) =>
            {
                return effectAmount + astriumAppliedIncrease;
            };
        }

        public override void OmenRemoved()
        {
            base.OmenRemoved();
            ReferenceSingleton<OrionOmensHandler>.Instance.GravitationalReagentOmenAction = null;
        }

        protected override System.Action GetOmenAction(OmenInstance omenInstance)
        {
            return delegate
            {
                // Does nothing once no enemy is active or the game is in its death state, so no
                // feedback plays then either.
                if(currentCorruptedAnimals.IsAnyEnemyActive() && !ReferenceSingleton<GameStateManager>.Instance.IsOnDeathState)
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                    // On the draw turn, ActionValue is added through the hand holder's draw-dice
                    // modifier instead of drawing now; on any other turn, dice are cast
                    // immediately.
                    if (ReferenceSingleton<TurnManager>.Instance.CurrentTurn == ReferenceSingleton<TurnManager>.Instance.DrawTurn)
                    {
                        ReferenceSingleton<PlayerDiceHandHolder>.Instance.ModifyDrawDicesAmountModifier(ActionValue);
                        ReferenceSingleton<PlayerDiceHandHolder>.Instance.GetDrawDiceAmountWithOmensModifiers();
                    }
                    else
                    {
                        // The as-cast yields null for any other action type, so BattleAction must
                        // be a DrawAction here; the karma action is applied only when the draw's
                        // condition passes.
                        var drawAction = BattleAction as DrawAction;
                        if (drawAction.CheckConditionToBeCasted(false, DiceOwnerEnum.PLAYER))
                        {
                            drawAction.CastAmount(ActionValue);
                            karmaOmenLogic.ActivateOmen(karmaAction, karmaAmount);
                        }
                    }
                }
            };
        }

        public override string OmenConvertedDescription()
        {
            string omenDescription = Smart.Format(GetOmenRawLocalizedDescription(), astriumAppliedIncrease);

            string firstAction = GetOmenConvertedDescriptionBattleAction().RemoveLast().LowercaseFirst();
            string secondAction = karmaAction.GetActionDescription(karmaAmount).LowercaseFirst();

            string gainWithDrawBackText = ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedGainWithDrawBack();
            string combinedActions = string.Format(gainWithDrawBackText, firstAction, secondAction);

            return omenDescription + "\n" + Smart.Format(localizationManager.GetLocalizedWhenTriggered(), astriumEffect.GetEffectName(), combinedActions);
        }
    }
}
