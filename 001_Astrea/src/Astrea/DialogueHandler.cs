/*
 * Steps through a conversation held as nested arrays: dialogues, then sequences (one speaker and
 * one DialogueData each), then DIALOGUE lines. StartUnitDialogue or UnlockAndPlayNextDialogue
 * opens the current sequence. Joystick select or mouse clicks then call ProcessNextDialogue. The
 * first click finishes a line that is still typing, and the next one moves on. When a dialogue
 * runs out of sequences it invokes its scene action, moves to the next dialogue and locks input
 * again.
 */
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;

namespace Astrea
{
    public class DialogueHandler : MonoBehaviour
    {
        [Header("Dialogues")]
        [SerializeField]
        private Dialogue[] dialogues;

        [ShowNonSerializedField] private int dialoguesCounter;
        [ShowNonSerializedField] private int dialogueSequenceCounter;
        [ShowNonSerializedField] private int unitDialogueCounter;
        /// <summary>
        /// Starts true, so input does nothing until UnlockAndPlayNextDialogue or
        /// UnlockAndProcessNextDialogue clears it.
        /// </summary>
        [ShowNonSerializedField] private bool lockNextDialogue = true;
        private UnitDialogue currentUnitDialogue;

        private Dialogue currentDialogue => dialogues[dialoguesCounter];
        private DialogueSequence currentDialogueSequence => dialogues[dialoguesCounter].dialogueSequence[dialogueSequenceCounter];
        private DialogueData currentDialogueData => currentDialogueSequence.dialogueData;

        /// <summary>
        /// Resets the counters but leaves the lock as it is.
        /// </summary>
        public void SetDialoguesAndResetIndexes(Dialogue[] dialogues)
        {
            this.dialogues = dialogues;
            dialoguesCounter = 0;
            dialogueSequenceCounter = 0;
            unitDialogueCounter = 0;
        }

        private void Update()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsPaused) return;

            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
                if (ReferenceSingleton<InputManager>.Instance.GetSelectButtonUp())
                    ProcessNextDialogue();
        }

        public void OnMouseClicked()
        {
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed) return;
            if (ReferenceSingleton<InputManager>.Instance.IsPaused) return;

            ProcessNextDialogue();
        }

        private void ProcessNextDialogue(bool ignoreTextShowed = false)
        {
            if (lockNextDialogue)
                return;

            if (!currentUnitDialogue.TextShowed)
                if (!ignoreTextShowed)
                {
                    currentUnitDialogue.SkipTypeWritting();
                    return;
                }

            // The counter already counts the line shown by StartUnitDialogue. With three lines:
            // the start shows 0 and the counter becomes 1, clicks show 1 and 2, and the fourth
            // click sees 3 == 3 and ends the sequence.
            if (unitDialogueCounter == currentDialogueData.GetDialogueTypeDataDIALOGUEAmount())
            {
                currentUnitDialogue.HideDialogueBox();
                dialogueSequenceCounter++;
                unitDialogueCounter = 0;
                if (dialogueSequenceCounter == currentDialogue.dialogueSequence.Length)
                {
                    // Invoked before dialoguesCounter is incremented, so currentDialogue still
                    // refers to the dialogue that just finished.
                    currentDialogue.afterDialogueSceneAction.Invoke();
                    dialoguesCounter++;
                    dialogueSequenceCounter = 0;
                    currentUnitDialogue.HideDialogueBox();
                    lockNextDialogue = true;
                }
                else
                {
                    StartUnitDialogue();
                }
            }
            else
            {
                currentUnitDialogue.NextDialogue(unitDialogueCounter);
                unitDialogueCounter++;
            }
        }

        public void StartUnitDialogue()
        {
            currentUnitDialogue = currentDialogueSequence.unitDialogueGetter.UnitDialogue;
            currentUnitDialogue.Initialize(currentDialogueData);
            currentUnitDialogue.StartUnitDialogue();
            unitDialogueCounter++;
        }

        [Button]
        public void UnlockAndPlayNextDialogue()
        {
            lockNextDialogue = false;
            StartUnitDialogue();
        }

        public void SkipButtonPressed()
        {
            if (currentUnitDialogue != null)
                currentUnitDialogue.HideDialogueBox();

            lockNextDialogue = true;
        }
        
        public void UnlockAndProcessNextDialogue()
        {
            lockNextDialogue = false;
            // Passing true skips the check for unfinished typing, so the conversation advances
            // even while the current line is still typing.
            ProcessNextDialogue(true);
        }

        public void SetLockNextDialogue(bool value)
        {
            lockNextDialogue = value;
        }
    }

    [System.Serializable]
    public class Dialogue
    {
        public DialogueSequence[] dialogueSequence;
        public UnityEvent afterDialogueSceneAction;
    }

    [System.Serializable]
    public class DialogueSequence
    {
        public UnitDialogueGetter unitDialogueGetter;
        public DialogueData dialogueData;
    }
}
