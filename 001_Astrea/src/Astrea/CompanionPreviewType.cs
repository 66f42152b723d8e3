/*
 * Companion preview modes; MAXUPGRADE and UPGRADE are separate values, 4 and 5.
 */
namespace Astrea
{
	public enum CompanionPreviewType
	{
		PREVIEW,
		CHANGESENTINEL,
		DUPLICATESENTINEL,
		ADDSTARTINGEFFECT,
		MAXUPGRADE, UPGRADE
	}
}
