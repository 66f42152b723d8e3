/*
 * Base modifier that fires omen effects when a battle starts. Initialize adds InitializeAction to
 * the manager's start-of-battle list. When the manager runs that list, InitializeAction schedules
 * the effect from GetStartOfBattleRunModifierAction 0.6 seconds later through the coroutine
 * handler. By default every configured face fires with its own value and no target, and subclasses
 * can override this. The description puts the start-of-battle text in front of the first face's
 * action description.
 */
using GalreNia;
using UnityEngine;
using Doozy.Runtime.Common.Utils;
using Astrea.BattleActions;
using UnityEngine.Events;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "StartOfBattleRunModifier", menuName = "Data/RunModifiers/StartOfBattleRunModifier",
        order = 0)]
    public class StartOfBattleRunModifier : RunModifier
    {
        [Header("Specifics")]
        [SerializeField] protected OmenLogicActionFace[] omenLogicActionFaces;

        #region RunModifier Implementation

        public override void Initialize()
        {
            // Registration happens once per Initialize call. The position in the manager's list
            // sets when this action plays relative to other modifiers.
            ReferenceSingleton<RunModifiersManager>.Instance.StartOfBattleRunModifierActions.Add(
                InitializeAction);
        }

        private void InitializeAction()
        {
            InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.6f, GetStartOfBattleRunModifierAction());
        }

        public virtual UnityAction GetStartOfBattleRunModifierAction()
        {
            return () =>
            {
                omenLogicActionFaces.InteractThroughItems((item) =>
                {
                    item.OmenLogic.ActivateOmen(item.ActionFace.BattleAction, item.ActionFace.ActionValue, null, null);
                });
            };
        }

        public override string GetLocalizedDescription()
        {
            return localizationManager.GetLocalizedStartOfBattle() + localizationManager.GetLocalizedSpace() +
                   GetAfterStartOfBattleDescription();
        }

        protected virtual string GetAfterStartOfBattleDescription()
        {
            // Only the first face describes the modifier. Its first letter is lowercased because
            // it follows the start-of-battle prefix and a space.
            ActionFace actionFace = omenLogicActionFaces.First().ActionFace;

            return actionFace.BattleAction.GetActionDescription(actionFace.ActionValue).LowercaseFirst();
        }

        #endregion
    }
}
