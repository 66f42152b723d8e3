/*
 * End-of-player-turn action for joystick input. It does nothing per frame, and when the state ends
 * it resets the input manager's previous indexes before the base end-of-state handling.
 */
using System;
using UnityEngine;
using Astrea.BattleActions;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using DG.Tweening;

namespace Astrea.GameStates
{
   [CreateAssetMenu(menuName = "Data/Battle/Actions/EndPlayerTurnStateJoystickAction", fileName = "EndPlayerTurnStateJoystickAction")]
   public class EndPlayerTurnStateJoystickAction : Action
   {

      public override void Execute(float d)
      {
        
      }

      public override void OnEndState()
      {
         inputManager.ResetPreviousIndexes();
         base.OnEndState();
      }
   }
}
