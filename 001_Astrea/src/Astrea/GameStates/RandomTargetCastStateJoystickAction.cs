/*
 * Joystick cast state for random-target actions. One frame after start, each highlight target's
 * DicePlacement shows a question mark, and a select release casts either without a target or on
 * the first action target, as randomTargetXTimes decides.
 */
using UnityEngine;
using GalreNia;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "RandomTargetCastStateJoystickAction", menuName = "Data/Battle/Actions/RandomTargetCastStateJoystickAction")]
    public class RandomTargetCastStateJoystickAction : NoTargetSelectionCastStateJoystickAction
    {
        [SerializeField] private bool randomTargetXTimes;


        protected override void HighlightTargets()
        {
            for (int i = 0; i < actionHighlightTargets.Count; i++)
            {
                DicePlacement diceplacement = actionHighlightTargets[i].GetComponentInChildren<DicePlacement>();
                diceplacement.ToggleQuestionMark(true);
            }
        }
        protected override void CastAction()
        {
            // When set, the cast goes through the untargeted path instead of taking the first
            // entry of actionTargets.
            if (randomTargetXTimes)
            {
                NoTargetCastAction();
            }
            else
            {
                RandomTargetCastAction();
            }
        }
    }
}
