/*
 * Corruption and purify modifiers; the zero default is NONE, matching no modifier.
 */
namespace Astrea
{
	public enum CorruptionPurifyModifierEnum
	{
		NONE,
		PIERCE,
		AFFLICTIONRELIEF,
		ANCHORJUDGEMENTINFINITY,
		HEALBOT,
		ANOMALY,
		FORCEFULSTREAM,
		CANTBEINCREASEDCORRUPTION,
		RANDOMPURIFYRANDOMCONFUSE,
		ELDRITCHCONNECTIONINFINITY,

	}
}
