/*
 * Dialogue categories; STARTOFBATTLE is the zero default.
 */
namespace Astrea
{
	public enum DialogueTypeEnum
	{
		STARTOFBATTLE,
		ACTIVATION,
		SKILL,
		OVERCORRUPTION,
		DEFEAT,
		DIALOGUE,
	}
}
