/*
 * Destroys its own GameObject at Start unless the InputManager reports that a joystick is in use.
 */
using UnityEngine;

namespace Astrea
{
    public class DestroyGameObjectIfMouseInput : MonoBehaviour
    {
        void Start()
        {
            if (!ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                Destroy(gameObject);
        }
    }
}
