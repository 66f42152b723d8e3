/*
 * Serializable pair of an omen logic and an action face. It forwards the face's battle action to
 * the logic, either with the face's own value or with a value the caller supplies. The description
 * comes from the battle action, formatted with the face's value.
 */
using UnityEngine;
using NaughtyAttributes;
using Astrea.Scriptable_Objects.Scripts.Features.BattleActions.Tags;

namespace Astrea
{
    [System.Serializable]
    public class OmenLogicActionFace
    {
        [AllowNesting] public OmenLogic OmenLogic;
        [AllowNesting] public ActionFace ActionFace;

        #region Actions
        public void ActivateOmen(GameObject target = null, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            // Uses the value stored on the face.
            OmenLogic.ActivateOmen(ActionFace.BattleAction, ActionFace.ActionValue, target, source, corruptionPurifyModifierEnum, playSFX);
        }

        public string GetActionDescription()
        {
            return ActionFace.BattleAction.GetActionDescription(ActionFace.ActionValue);
        }

        public void ActivateOmen(int amount, GameObject target = null, GameObject source = null, CorruptionPurifyModifierEnum corruptionPurifyModifierEnum = CorruptionPurifyModifierEnum.NONE, bool playSFX = false)
        {
            // Replaces the face's value with amount, so callers can scale or compute it.
            OmenLogic.ActivateOmen(ActionFace.BattleAction, amount, target, source, corruptionPurifyModifierEnum, playSFX);
        }
        #endregion
    }
}
