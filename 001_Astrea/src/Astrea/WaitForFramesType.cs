/*
 * Frame wait modes: none, three frames, or the corruption update wait.
 */
namespace Astrea
{
	public enum WaitForFramesType
	{
		NoFrame,
		ThreeFrames,
		WaitToUpdateCorruptionFrames
	}
}
