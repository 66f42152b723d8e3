/*
 * Rates a run modifier as neutral, bad or good; NEUTRAL is the default.
 */
namespace Astrea.RunModifiers
{
    public enum RunModifierType
    {
        NEUTRAL,
        BAD,
        GOOD
    }
}
