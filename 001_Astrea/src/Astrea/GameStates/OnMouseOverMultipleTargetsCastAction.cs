/*
 * Mouse hover for area casts. Along with the base highlight of the action instance when the
 * pointer enters the cast range, each entry of actionTargets gets OnMouseOver on its child
 * TargetInstance, and OnMouseExit when the pointer leaves.
 */
using UnityEngine;
using GalreNia;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "OnMouseOverMultipleTargetsCastAction", menuName = "Data/Battle/Actions/OnMouseOverMultipleTargetsCastAction")]
    public class OnMouseOverMultipleTargetsCastAction : OnMouseOverNoTargetSelectionAction
    {
        protected override void OnMouseOver()
        {
            base.OnMouseOver();
            // Every entry of actionTargets needs a child TargetInstance here.
            for (int i = 0; i < actionTargets.Count; i++)
            {
                TargetInstance targetInstance = actionTargets[i].GetComponentInChildren<TargetInstance>();
                targetInstance.OnMouseOver();
            }
        }
        protected override void OnMouseExit()
        {
            base.OnMouseExit();
            // The base un-highlight runs before the targets are released, mirroring the order in
            // OnMouseOver.
            for (int i = 0; i < actionTargets.Count; i++)
            {
                TargetInstance targetInstance = actionTargets[i].GetComponentInChildren<TargetInstance>();
                targetInstance.OnMouseExit();
            }
        }

    }
}
