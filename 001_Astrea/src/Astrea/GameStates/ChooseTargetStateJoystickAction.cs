/*
 * Joystick variant of target choosing. On start it fills the input manager's target instance
 * lists, either with the action owner alone when chooseSelf is set or from each configured target
 * kind, and then moves to the first entry. Each frame it steps through the targets, casts on the
 * current one when select is released, and hands cancel to the input manager.
 */
using UnityEngine;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using GalreNia.SettingsVariables;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "ChooseTargetStateJoystickAction", menuName = "Data/Battle/Actions/ChooseTargetStateJoystickAction")]
    public class ChooseTargetStateJoystickAction : ChooseTargetStateAction
    {
        [SerializeField] private VoidEvent OnStartAnyChooseTargetStateJoystick;

        public override void OnStartState()
        {
            base.OnStartState();

            if(chooseSelf)
            {
                inputManager.AddCurrentActionInstanceOwnerToTargetInstanceList();
            }
            else
            {
                // Every list is populated first, and only then does each target kind run its
                // after-populate step, so those steps see the complete lists.
                for (int i = 0; i < targetUnits.Count; i++)
                {
                    targetUnits[i].PopulateTargetInstanceLists();
                }
                for (int i = 0; i < targetUnits.Count; i++)
                {
                    targetUnits[i].AfterPopulateTargetInstanceLists();
                }
            }

            // Skipped when no targets were found, which leaves nothing selected.
            if (inputManager.horizontalTargetInstanceList.Count > 0)
                inputManager.GoToFirstTargetInstance();

            OnStartAnyChooseTargetStateJoystick.Raise();
        }

        public override void Execute(float d)
        {
            inputManager.TargetInstanceInput();

            // A select release does nothing while the list is empty. The movement tween is stopped
            // before the cast.
            if (inputManager.GetSelectButtonUp() && inputManager.horizontalTargetInstanceList.Count > 0)
            {
                inputManager.KillActionInstanceMovementTween();
                TargetInstance target = inputManager.CurrentTargetInstance;
                TargetSelected(target);
            }

            // Checked on every frame, including a frame on which a target was just selected.
            inputManager.GetCancelButtonUpCancelBattleAction(actionInstance);
        }
    }
}
