/*
 * Ways a new rune is added or replaces existing runes.
 */
namespace Astrea
{
    public enum NewRuneType
    {
        AddRune, ReplaceRune, ReplaceSpecificRune, ReplaceAllRunes
    }
}
