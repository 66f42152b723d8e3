/*
 * Protection, hollow skin, or NONE, which is the default.
 */
namespace Astrea
{
	public enum ProtectionHollowSkinEnum
	{
		NONE,
		PROTECTION,
		HOLLOWSKIN
	}
}
