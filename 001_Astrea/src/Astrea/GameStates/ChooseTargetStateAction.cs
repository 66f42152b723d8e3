/*
 * Base target-choosing action shared by the mouse and joystick variants. TargetSelected casts the
 * current action instance on the chosen target through the inherited CastAction, passing an
 * amount-based cast and a plain cast, and then notifies the target with OnClick.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using GalreNia;
using GalreNia.Variables;

namespace Astrea.GameStates
{
    public class ChooseTargetStateAction : BattleActionCastStatesAction
    {
        [Header("Targets")]
        [SerializeField] protected List<TargetEnum> targetUnits;
        [SerializeField] protected bool chooseSelf = false;

        public override void Execute(float d) { }

        protected void TargetSelected(TargetInstance target)
        {
            ActionInstance instance = actionInstance;
            ActionFace actionFace = instance.ActionFace;
            GameObject targetGameObject = target.gameObject;
            // If the target sits under a CorruptionStats, that object becomes the cast target and
            // the action's condition is checked against it with the modified action value. A
            // failed check stops the action following the mouse and casts nothing. Targets without
            // CorruptionStats skip the check.
            CorruptionStats corruptionstats = target.GetComponentInParent<CorruptionStats>();
            if (corruptionstats != null)
            {
                targetGameObject = corruptionstats.gameObject;

                if (!actionFace.BattleAction.CheckCondition(targetGameObject,actionFace.ModifiedActionValue))
                {
                    instance.StopFollowingMouse();
                    return;
                }
            }
            CastAction((source) => actionFace.BattleAction.CastTargetAmount(targetGameObject, actionFace.ModifiedActionValue, source), (source) => actionFace.BattleAction.CastTarget(targetGameObject, source), targetGameObject);
            // OnClick runs only after the cast call has been made.
            target.OnClick();
        }
    }


}
