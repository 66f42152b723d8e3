/*
 * Whether purify or corrupt applies normally or directly; Normal is the default.
 */
namespace Astrea
{
	public enum DirectPurifyCorruptEnum
	{
		Normal,
		DirectPurify,
		DirectCorrupt
	}
}
