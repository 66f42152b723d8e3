/*
 * Compendium entry states; the zero default is Discovered.
 */
namespace Astrea
{
	public enum CompendiumItemState
	{
		Discovered,
		Undiscovered,
		Locked
	}
}
