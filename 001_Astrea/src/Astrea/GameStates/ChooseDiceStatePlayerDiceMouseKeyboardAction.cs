/*
 * Each frame, hands keyboard and mouse control of player hand dice to the hand positioning
 * manager, which checks the shortcut that starts a dice following the mouse.
 */
using UnityEngine;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "ChooseDiceStatePlayerDiceMouseKeyboardAction", menuName = "Data/Battle/Actions/ChooseDiceStatePlayerDiceMouseKeyboard Action")]
    public class ChooseDiceStatePlayerDiceMouseKeyboardAction : Action
    {
        public override void Execute(float d)
        {
            ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.CheckShortcutInputDiceStartFollowingMouse();
        }
    }
}
