/*
 * Base mouse cast state without target selection. On each mouse input reported by the input
 * manager, it casts through the subclass's CastAction when the pointer is inside the cast range.
 * Otherwise it runs noValidRaycastMouseInputAction.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using GalreNia;

namespace Astrea.GameStates
{
    public abstract class NoTargetSelectionCastStateMouseAction : NoTargetSelectionCastStateAction
    {
        protected abstract void CastAction();

        public override void Execute(float d)
        {
            inputManager.MouseInputNoTargetSelectionCastStateMouseAction((results) =>
            {
                if (inputManager.IsMouseOrTouchOnCastRange())
                {
                    CastAction();
                }
                else
                {
                    noValidRaycastMouseInputAction();
                }
            }, beforeRaycastCheck);
        }
    }
}
