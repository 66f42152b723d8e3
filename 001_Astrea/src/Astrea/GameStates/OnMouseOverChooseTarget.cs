/*
 * Hover highlighting while choosing a target by mouse. Each frame it takes the topmost UI object
 * under the mouse; if that is an acceptable TargetInstance and nothing is highlighted yet, it
 * calls OnMouseOver and remembers the target. previouslyRaycastResult holds that single
 * highlighted target until the mouse leaves it, and OnReset clears it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using GalreNia;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "OnMouseOverChooseTarget", menuName = "Data/Battle/Actions/OnMouseOver Choose Target")]
    public class OnMouseOverChooseTarget : Action
    {
        [Header("Targets")]
        [SerializeField] private List<TargetEnum> targetUnits;
        [SerializeField] protected bool chooseSelf = false;

        [System.NonSerialized] private TargetInstance previouslyRaycastResult = null;

        public void OnReset()
        {
            previouslyRaycastResult = null;
        }

        public override void Execute(float d)
        {
            TargetInstance currentObjectTarget = null;

            List<RaycastResult> results = MouseInputUtility.GetUIObjectsOverMouse();

            // Only the first raycast result is considered. A non-target there counts as nothing
            // under the mouse.
            if (results.Count > 0)
            {
                currentObjectTarget = results.First().gameObject.GetComponent<TargetInstance>();
            }

            // Uses the same filter as the mouse choose-target state: chooseSelf requires the
            // action owner as parent, and otherwise the TargetEnum must be listed.
            if (currentObjectTarget != null && previouslyRaycastResult == null)
            {
                if (chooseSelf)
                {
                    if (currentObjectTarget.transform.parent.gameObject != actionInstance.ActionOwner)
                    {
                        return;
                    }
                }
                else
                {
                    if (!targetUnits.Contains(currentObjectTarget.TargetEnum))
                    {
                        return;
                    }
                }

                currentObjectTarget.OnMouseOver();
                previouslyRaycastResult = currentObjectTarget;
            }

            // A remembered target that is no longer active in the hierarchy gets no OnMouseExit
            // and stays remembered.
            if (previouslyRaycastResult != null && previouslyRaycastResult != currentObjectTarget && previouslyRaycastResult.gameObject.activeInHierarchy)
            {
                previouslyRaycastResult.gameObject.GetComponent<TargetInstance>().OnMouseExit();
                previouslyRaycastResult = null;
            }
        }

    }
}
