/*
 * Mouse hover for random-target casts. Along with the base action highlight, each entry of
 * actionHighlightTargets shows a question mark on its child DicePlacement while the pointer is
 * inside the cast range, and hides it when the pointer leaves.
 */
using UnityEngine;
using GalreNia;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "OnMouseOverRandomTargetAction", menuName = "Data/Battle/Actions/OnMouseOverRandomTargetAction")]
    public class OnMouseOverRandomTargetAction : OnMouseOverNoTargetSelectionAction
    {
        protected override void OnMouseOver()
        {
            base.OnMouseOver();
            // Every highlight target must have a DicePlacement among its children.
            for (int i = 0; i < actionHighlightTargets.Count; i++)
            {
                DicePlacement diceplacement = actionHighlightTargets[i].GetComponentInChildren<DicePlacement>();
                diceplacement.ToggleQuestionMark(true);
            }
        }
        protected override void OnMouseExit()
        {
            base.OnMouseExit();
            for (int i = 0; i < actionHighlightTargets.Count; i++)
            {
                DicePlacement diceplacement = actionHighlightTargets[i].GetComponentInChildren<DicePlacement>();
                diceplacement.ToggleQuestionMark(false);
            }
        }
    }
}
