/*
 * Runs at the start of a battle and fires the first configured omen face once for each recorded
 * enemy and amount pair, rather than once per face with its own value. Initialize registers this
 * instance on the RunModifiersManager and empties the pair list, then lets the base class queue
 * the start-of-battle action. VoidsmithBattle adds a per-turn action that fires the same face on a
 * given object. EndOfBattleInitialize clears the pairs and removes that per-turn action again.
 */
using GalreNia;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization.SmartFormat;
using System.Collections.Generic;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "GrimExchangeRunModifier", menuName = "Data/RunModifiers/GrimExchangeRunModifier", order = 0)]
    public class GrimExchangeRunModifier : StartOfBattleRunModifier
    {
        [SerializeField] private int loseCorruptionPercentage;
        [SerializeField] private int applyReinforcedPercentage;
        [SerializeField] private int voidsmithReinforcedAmount;

        private System.Action VoidsmithBattleStartOfTurnAction;

        #region RunModifier Getters & Setters

        /// <summary>
        /// The inspector holds whole percentages, and this getter negates them. For example, 25
        /// becomes -0.25.
        /// </summary>
        public float LoseCorruptionPercentage => -loseCorruptionPercentage / 100f;
        /// <summary>
        /// Converts the whole percentage to a fraction. For example, 30 becomes 0.3.
        /// </summary>
        public float ApplyReinforcedPercentage => applyReinforcedPercentage / 100f;

        #endregion

        #region RunModifier Implementation

        public override void Initialize()
        {
            ReferenceSingleton<RunModifiersManager>.Instance.GrimExchangeRunModifier = this;

            // Clears the pairs before base.Initialize queues the start-of-battle action, so that
            // action never sees entries left over from an earlier battle.
            ReinforcedAmounts.Clear();

            base.Initialize();
        }

        public override UnityAction GetStartOfBattleRunModifierAction()
        {
            return () =>
            {
                // Only the first face is used here. Other faces in the array are ignored by this
                // override.
                OmenLogicActionFace omenLogicActionFace = omenLogicActionFaces.First();
                // Each entry gives one activation, using its own amount and enemy as the target.
                // An empty list fires nothing.
                ReinforcedAmounts.InteractThroughItems((item) =>
                {
                    omenLogicActionFace.OmenLogic.ActivateOmen(omenLogicActionFace.ActionFace.BattleAction,
                        item.Amount, item.Enemy, null);
                });
            };
        }

        public void VoidsmithBattle(GameObject voidsmithGameObject)
        {
            // The delegate is kept in a field so that EndOfBattleInitialize can remove this exact
            // instance from the manager's list.
            VoidsmithBattleStartOfTurnAction = () =>
            {
                // The activation itself is deferred by 0.6 seconds through the coroutine handler.
                InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.6f, () =>
                {
                    OmenLogicActionFace omenLogicActionFace = omenLogicActionFaces.First();
                    omenLogicActionFace.OmenLogic.ActivateOmen(omenLogicActionFace.ActionFace.BattleAction,
                        voidsmithReinforcedAmount, voidsmithGameObject, null);
                });
            };

            ReferenceSingleton<RunModifiersManager>.Instance.StartOfTurnRunModifierActions.Add(
                VoidsmithBattleStartOfTurnAction);
        }

        public override void EndOfBattleInitialize()
        {
            ReinforcedAmounts.Clear();

            ReferenceSingleton<RunModifiersManager>.Instance.StartOfTurnRunModifierActions.Remove(
                VoidsmithBattleStartOfTurnAction);
        }

        public override string GetLocalizedDescription()
        {
            // Argument 0 is the apply percentage and argument 1 is the lose percentage, both as
            // whole numbers rather than fractions.
            return localizationManager.GetLocalizedStartOfBattle() + localizationManager.GetLocalizedSpace() + Smart.Format(
                localizedDescription, applyReinforcedPercentage, loseCorruptionPercentage);
        }

        #endregion

        #region Custom

        /// <summary>
        /// Pairs that the start-of-battle action consumes. The list is emptied in Initialize and in
        /// EndOfBattleInitialize.
        /// </summary>
        public List<ReinforcedAmount> ReinforcedAmounts = new List<ReinforcedAmount>();

        public class ReinforcedAmount
        {
            public GameObject Enemy;
            public int Amount;

            public ReinforcedAmount(GameObject Enemy, int Amount)
            {
                this.Enemy = Enemy;
                this.Amount = Amount;
            }
        }

        #endregion
    }
}
