/*
 * Shows one random DIALOGUE-type line from the assigned data on a unit dialogue, either when the
 * component is enabled or when the inspector button is pressed, and waits first if a delay is set.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    public class DialogueCaller : MonoBehaviour
    {
        [SerializeField, Header("Dialogue Data")]
        private DialogueData dialogueData;

        [SerializeField] private bool showDialogueBoxOnEnable;
        [SerializeField] private float showDialogueBoxDelay;
        [SerializeField, Header("Component")] private UnitDialogue unitDialogue;

        private void OnEnable()
        {
            if (showDialogueBoxOnEnable)
                ShowDialogueBoxCheckDelay();
        }

        [Button]
        public void ShowDialogueBoxCheckDelay()
        {
            // A delay of zero or less shows the box in the same call, with no deferred invoke.
            if (showDialogueBoxDelay > 0)
                InvokeAlternatives.Invoke(this, showDialogueBoxDelay, () => { ShowDialogueBox(); });
            else
                ShowDialogueBox();
        }

        private void ShowDialogueBox()
        {
            // Initialize has to run first, because without data the next call returns false and
            // shows nothing.
            unitDialogue.Initialize(dialogueData);
            unitDialogue.HasDialogueTypeShowDialogueBoxRandomDialogue(DialogueTypeEnum.DIALOGUE);
        }
    }
}
