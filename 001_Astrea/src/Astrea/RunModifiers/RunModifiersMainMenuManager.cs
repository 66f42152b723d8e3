/*
 * Main-menu singleton for run modifiers that adds no members of its own.
 */
namespace Astrea.RunModifiers
{
    public class RunModifiersMainMenuManager : ReferenceSingleton<RunModifiersMainMenuManager>
    {
    }
}
