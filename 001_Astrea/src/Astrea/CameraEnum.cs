/*
 * Identifies the main, dice tossing and dice preview cameras.
 */
namespace Astrea
{
	public enum CameraEnum
	{
		MainCamera,
		DiceTossing,
		DicePreview
	}
}
