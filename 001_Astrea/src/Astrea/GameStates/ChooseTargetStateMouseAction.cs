/*
 * Mouse variant of target choosing. Each frame it hands the input manager a click callback that
 * accepts only TargetInstance objects, filters them by the action owner or the configured target
 * kinds, and casts through TargetSelected. Any rejected click runs noValidRaycastMouseInputAction.
 */
using UnityEngine;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "ChooseTargetStateMouseAction", menuName = "Data/Battle/Actions/ChooseTargetStateMouseAction")]
    public class ChooseTargetStateMouseAction : ChooseTargetStateAction
    {
        public override void Execute(float d)
        {
            inputManager.MouseInput((gameObject) =>
            {
                TargetInstance target = gameObject.GetComponent<TargetInstance>();

                if (target != null)
                {
                    // With chooseSelf, the target's parent object must be the action owner.
                    // Otherwise the target's TargetEnum must be listed in targetUnits.
                    if (chooseSelf)
                    {
                        if (target.transform.parent.gameObject != actionInstance.ActionOwner)
                        {
                            noValidRaycastMouseInputAction();
                            return;
                        }
                    }
                    else
                    {
                        if (!targetUnits.Contains(target.TargetEnum))
                        {
                            noValidRaycastMouseInputAction();
                            return;
                        }
                    }

                    TargetSelected(target);
                }
                else
                {
                    // The clicked object has no TargetInstance component, so it is treated like an
                    // invalid target.
                    noValidRaycastMouseInputAction();
                }
            }, noValidRaycastMouseInputAction, beforeRaycastCheck);
        }
    }
}
