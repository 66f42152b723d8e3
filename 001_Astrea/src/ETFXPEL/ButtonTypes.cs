/*
 * Marks a button as previous, next or not defined.
 */
namespace ETFXPEL
{
    public enum ButtonTypes { NotDefined, Previous, Next }
}
