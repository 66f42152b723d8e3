/*
 * Destroys its own GameObject at Start when the InputManager reports that a joystick is in use.
 */
using UnityEngine;
using Astrea;

namespace Astrea
{
    public class DestroyGameObjectIfJoystickInput : MonoBehaviour
    {
        void Start()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                Destroy(gameObject);
        }
    }
}
