/*
 * Base asset for dialogue text built at runtime; this base returns an empty string, and subclasses
 * override it.
 */
using UnityEngine;

namespace Astrea
{
    public class CustomDialogue : ScriptableObject
    {
        [SerializeField] private int dialogueIndex;
        public int DialogueIndex => dialogueIndex;

        public virtual string GetCustomDialogue(string dialogueID) { return ""; }
    }
}
