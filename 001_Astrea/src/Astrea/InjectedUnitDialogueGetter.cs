/*
 * Takes its UnitDialogue from a caller through Initialize instead of looking it up.
 */
namespace Astrea
{
    public class InjectedUnitDialogueGetter : UnitDialogueGetter
    {
        public void Initialize(UnitDialogue unitDialogue)
        {
            this.unitDialogue = unitDialogue;
        }
    }
}
