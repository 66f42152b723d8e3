/*
 * Shared asset listing the cast-space slots; the joystick choose-dice action scans it from index 0
 * and uses each slot's index as its row position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.GameStates
{
    [CreateAssetMenu(fileName = "DiceTargetCastSpaceInstancesReference", menuName = "Variables References/DiceTargetCastSpaceInstancesReference")]
    public class DiceTargetCastSpaceInstancesReference : ScriptableObject
    {
        public List<DiceTargetCastSpaceInstance> diceTargetCastSpaceInstances = new List<DiceTargetCastSpaceInstance>();
    }
}
