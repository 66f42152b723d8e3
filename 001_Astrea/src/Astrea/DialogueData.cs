/*
 * Holds dialogue string IDs grouped by dialogue type, and turns them into display text. A lookup
 * scans for the first entry whose type matches. It then uses a custom dialogue registered for that
 * index if there is one, and otherwise the LocalizationManager string for the ID.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    [CreateAssetMenu(fileName = "DialogueData", menuName = "Data/Dialogue/DialogueData", order = 0)]
    public class DialogueData : ScriptableObject
    {
        [SerializeField] private DialogueTypeData[] dialogueTypeDatas;

        public DialogueTypeData[] DialogueTypeDatas => dialogueTypeDatas;

        public string GetDialogue(DialogueTypeEnum dialogueTypeEnum, int dialogueIDIndex)
        {
            // Only the first entry with a matching type is read; later entries with the same type
            // are never reached.
            for (var i = 0; i < dialogueTypeDatas.Length; i++)
            {
                if (dialogueTypeDatas[i].dialogueTypeEnum == dialogueTypeEnum)
                {
                    //Check if any custom dialogues are active and use that localized string instead of what is inside data
                    for (var j = 0; j < dialogueTypeDatas[i].customDialogues.Count; j++)
                        if (dialogueTypeDatas[i].customDialogues[j].DialogueIndex == dialogueIDIndex)
                            return dialogueTypeDatas[i].customDialogues[j].GetCustomDialogue(
                                dialogueTypeDatas[i].dialogueID[dialogueIDIndex]);

                    //Default - If no custom dialogues are active, use data string ID
                    return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(
                        dialogueTypeDatas[i].dialogueID[dialogueIDIndex]);
                }
            }

            // When no entry has the requested type, the result is an empty string, not null.
            return "";
        }

        public string GetRandomDialogueID(DialogueTypeEnum dialogueTypeEnum)
        {
            for (var i = 0; i < dialogueTypeDatas.Length; i++)
            {
                if (dialogueTypeDatas[i].dialogueTypeEnum == dialogueTypeEnum)
                {
                    // Random.Range with ints excludes the upper bound, so with three IDs the index
                    // is 0, 1 or 2.
                    var index = Random.Range(0, dialogueTypeDatas[i].dialogueID.Length);

                    //Check if any custom dialogues are active and use that localized string instead of what is inside data
                    for (var j = 0; j < dialogueTypeDatas[i].customDialogues.Count; j++)
                        if (dialogueTypeDatas[i].customDialogues[j].DialogueIndex == index)
                            return dialogueTypeDatas[i].customDialogues[j].GetCustomDialogue(
                                dialogueTypeDatas[i].dialogueID[index]);

                    //Default - If no custom dialogues are active, use data string ID
                    return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(
                        dialogueTypeDatas[i].dialogueID[index]);
                }
            }

            return "";
        }

        public bool HasDialogueType(DialogueTypeEnum dialogueTypeEnum)
        {
            for (var i = 0; i < dialogueTypeDatas.Length; i++)
                if (dialogueTypeDatas[i].dialogueTypeEnum == dialogueTypeEnum)
                    return true;

            return false;
        }

        /// <summary>
        /// Gives the number of DIALOGUE lines, which DialogueHandler compares with its line counter
        /// to know when a speaker's sequence has ended; it returns 0 when there is no DIALOGUE
        /// entry.
        /// </summary>
        public int GetDialogueTypeDataDIALOGUEAmount()
        {
            for (var i = 0; i < dialogueTypeDatas.Length; i++)
                if (dialogueTypeDatas[i].dialogueTypeEnum == DialogueTypeEnum.DIALOGUE)
                    return dialogueTypeDatas[i].dialogueID.Length;

            return 0;
        }
    }

    [System.Serializable]
    public class DialogueTypeData
    {
        public DialogueTypeEnum dialogueTypeEnum;
        public string[] dialogueID;
        public List<CustomDialogue> customDialogues;
    }
}
