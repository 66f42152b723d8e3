/*
 * Options for random companion selection; the zero default is RECYCLE.
 */
namespace Astrea.BattleActions
{
	public enum RandomCompanionEnum
	{
		RECYCLE,
		EMULATE,
		ANY,
		NO_UNKNOWN_DEVICE,

	}
}
