/*
 * Visual effect kinds: blink, purify and corrupt.
 */
namespace Astrea
{
	public enum VisualEffectType
	{
		Blink,
		Purify,
		Corrupt
	}
}
