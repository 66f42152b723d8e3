/*
 * Asset listing the patch notes, in the order the canvas displays them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "PatchNotesList", menuName = "Data/PatchNotes/PatchNotesList")]
    public class PatchNotesList : ScriptableObject
    {
        public List<PatchNotesData> data;
    }
}
