/*
 * Base holder for the UnitDialogue that DialogueSequence uses. Subclasses fill the protected field
 * from a serialized reference, the same object, a corrupted animal list or an injected value.
 */
using UnityEngine;

namespace Astrea
{
    public class UnitDialogueGetter : MonoBehaviour
    {
        /// <summary>
        /// Null until a subclass assigns it, and several subclasses assign it only in Awake or
        /// Start.
        /// </summary>
        protected UnitDialogue unitDialogue;
        public UnitDialogue UnitDialogue => unitDialogue;
    }
}
