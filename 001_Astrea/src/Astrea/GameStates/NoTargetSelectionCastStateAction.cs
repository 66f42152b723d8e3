/*
 * Shared cast helpers for states where the player does not pick a target. Each helper builds an
 * amount-based cast delegate and a plain cast delegate from the current action face and passes
 * them to the inherited CastAction. AllTargetsCastAction uses the area casts over actionTargets,
 * NoTargetCastAction uses the untargeted casts, and RandomTargetCastAction uses the first entry of
 * actionTargets.
 */
using System.Linq;
using Astrea.BattleActions;
using UnityEngine;
using GalreNia;

namespace Astrea.GameStates
{
    public class NoTargetSelectionCastStateAction : BattleActionCastStatesAction
    {
        protected void AllTargetsCastAction()
        {
            ActionInstance instance = actionInstance;
            ActionFace actionFace = instance.ActionFace;
            BattleAction battleaction = actionFace.BattleAction;

            // Null is passed as the single target, since the area casts receive the whole list.
            CastAction((source) => actionFace.BattleAction.AreaCastTargetAmount(actionTargets, actionFace.ModifiedActionValue,source), (source) => actionFace.BattleAction.AreaCastTarget(actionTargets,source), null);

            // After the cast, each target's child TargetInstance gets OnClick, so every entry
            // needs one.
            for (int i = 0; i < actionTargets.Count; i++)
            {
                TargetInstance target = actionTargets[i].GetComponentInChildren<TargetInstance>();
                target.OnClick();
            }
        }

        protected void NoTargetCastAction()
        {
            ActionInstance instance = actionInstance;
            ActionFace actionFace = instance.ActionFace;
            BattleAction battleaction = actionFace.BattleAction;

            // No target object is involved, so null is passed for it as well.
            CastAction((source) => actionFace.BattleAction.CastAmount(actionFace.ModifiedActionValue, source), (source) => actionFace.BattleAction.Cast(source),null);
        }

        protected void RandomTargetCastAction()
        {
            ActionInstance instance = actionInstance;
            ActionFace actionFace = instance.ActionFace;
            BattleAction battleaction = actionFace.BattleAction;
            if (actionTargets.Count > 0)
            {
                // Only the first entry is cast on, so the list's order decides the target.
                GameObject targetGameObject = actionTargets.First();
                CastAction((source) => actionFace.BattleAction.CastTargetAmount(targetGameObject, actionFace.ModifiedActionValue, source), (source) => actionFace.BattleAction.CastTarget(targetGameObject, source), targetGameObject);
                TargetInstance target = targetGameObject.GetComponentInChildren<TargetInstance>();
                target.OnClick();
            }
            else
            {
                // With an empty actionTargets nothing is cast: the action is marked as cast and
                // the game returns to the choose-action state.
                ActionCasted();
                ReferenceSingleton<GameStateManager>.Instance.SetChooseActionState();
            }
        }
    }
}
