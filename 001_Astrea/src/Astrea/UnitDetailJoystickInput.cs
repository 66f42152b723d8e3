/*
 * Base asset type for unit detail input whose six hooks, four directions plus opening and closing
 * character detail, all do nothing. A subclass overrides the ones it handles, and the rest stay
 * no-ops.
 */
using UnityEngine;

namespace Astrea
{
    public class UnitDetailJoystickInput : ScriptableObject
    {
        public virtual void AxisLeftInput()
        {
            return;
        }

        public virtual void AxisRightInput()
        {
            return;
        }

        public virtual void AxisUpInput()
        {
            return;
        }

        public virtual void AxisDownInput()
        {
            return;
        }

        public virtual void GoToCharacterDetail()
        {
            return;
        }

        public virtual void DisableCharacterDetail()
        {
            return;
        }
    }
}
