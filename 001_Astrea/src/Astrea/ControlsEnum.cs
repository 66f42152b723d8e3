/*
 * Distinguishes mouse input from joystick or keyboard input.
 */
namespace Astrea
{
	public enum ControlsEnum
	{
		Mouse,
		JoystickOrKeyboard
	}
}
