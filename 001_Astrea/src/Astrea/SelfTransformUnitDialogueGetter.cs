/*
 * Uses the UnitDialogue on its own GameObject, looked up in Awake.
 */
using UnityEngine;

namespace Astrea
{
    public class SelfTransformUnitDialogueGetter : UnitDialogueGetter
    {
        private void Awake()
        {
            unitDialogue = GetComponent<UnitDialogue>();
        }
    }
}
