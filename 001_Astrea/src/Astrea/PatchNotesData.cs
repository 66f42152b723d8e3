/*
 * Asset holding one patch note entry: a title and a longer body text.
 */
using UnityEngine;
using NaughtyAttributes;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PatchNotesData", menuName = "Data/PatchNotes/PatchNotesData")]
    public class PatchNotesData : ScriptableObject
    {
        public string title;
        [ResizableTextArea] public string contentText;
    }
}
