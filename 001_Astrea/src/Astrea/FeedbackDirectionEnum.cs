/*
 * Left or right, pinned explicitly to 0 and 1.
 */
namespace Astrea
{
	public enum FeedbackDirectionEnum
	{
		LEFT = 0,
		RIGHT = 1
	}
}
