/*
 * Shows one unit's dialogue text in one of two modes. With enableDialogueBoxGameObject set, it
 * toggles a fixed DialogueBox. Otherwise it takes a box from PoolHandler under a canvas and places
 * it at dialogueBoxPosition. Random one-off lines go through
 * HasDialogueTypeShowDialogueBoxRandomDialogue. Scripted conversations call
 * Initialize(DialogueData), then StartUnitDialogue, NextDialogue and HideDialogueBox, driven by
 * DialogueHandler. A talking sound can play with each line, and character units can take their box
 * position and sound from the current character.
 */
using DG.Tweening;
using FMODUnity;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable Unity.RedundantSerializeFieldAttribute
namespace Astrea
{
    public class UnitDialogue : MonoBehaviour
    {
        [Header("Start of Battle")] [SerializeField]
        private float startOfBattleDialogueDelay;

        [Header("Components")]
        [SerializeField] private bool enableDialogueBoxGameObject;
        [SerializeField, ShowIf(nameof(enableDialogueBoxGameObject))] private DialogueBox dialogueBoxGameObject;
        [SerializeField, HideIf(nameof(enableDialogueBoxGameObject))] private GameObject dialogueBoxPrefab;
        [SerializeField, HideIf(nameof(enableDialogueBoxGameObject))] private Transform dialogueBoxPosition;
        [SerializeField, HideIf(nameof(enableDialogueBoxGameObject))] private TransformReference purifyCorruptFeedbackCanvasTransformReference;
        [SerializeField, HideIf(nameof(enableDialogueBoxGameObject))] private bool invertedDialogueBox = false;

        [Header("Show Then Hide Dialogue Box")] 
        [SerializeField] private bool enableOverrideTimeToHideDialogueBox;
        [SerializeField, ShowIf(nameof(enableOverrideTimeToHideDialogueBox))] private float overrideTimeToHideDialogueBox;

        [Header("Character")]
        [SerializeField] private bool character;
        [SerializeField, ShowIf(nameof(character))] private bool customCharacter;

        [Header("SFX")]
        [SerializeField] private bool enableDialogueSFX;
        [SerializeField, ShowIf(nameof(enableDialogueSFX))] private EventReference dialogueSFX;

        public DialogueBox DialogueBoxGameObject => dialogueBoxGameObject;
        public Transform DialogueBoxPosition => dialogueBoxPosition;
        public float OverrideTimeToHideDialogueBox => overrideTimeToHideDialogueBox;
        /// <summary>
        /// Reads the box currently held, so it depends on dialogueBox not having been released by
        /// ShowDialogueBoxThenHide.
        /// </summary>
        public bool TextShowed => dialogueBox.TextShowed;
        private DialogueData dialogueData;
        private bool hasDialogueData;
        private DialogueBox dialogueBox;
        private DialogueBox lastShownDialogueBox;
        private FMOD.Studio.EventInstance unitTalkingEventInstance;
        /// <summary>
        /// Gate for OnShowThenHideDialogueCustomizedPlayer; calls made while it is set are dropped.
        /// </summary>
        private bool showingDialogueBox;

        private void Awake()
        {
            // In fixed mode the inspector box is used for the unit's whole lifetime; in pooled
            // mode dialogueBox stays null until InstantiateDialogueBox runs.
            if (enableDialogueBoxGameObject)
                dialogueBox = dialogueBoxGameObject;

            if (character == false) return;


            // A custom character returns here, leaving position and sound to a later
            // Initialize(Character) call.
            if (customCharacter) return;


            // The adjustment is written to the anchored position of the RectTransform, whereas
            // Initialize(Character) sets the transform's localPosition.
            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.EnableDialogueBoxPositionAdjustment)
                dialogueBoxPosition.GetComponent<RectTransform>().anchoredPosition =
                    ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.DialogueBoxPositionAdjustment;


            // Turns on the talking sound and replaces any inspector sound with the current
            // character's.
            enableDialogueSFX = true;
            dialogueSFX = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterSFXData.Talking;
        }

        public void Initialize(Character character)
        {
            if (character.EnableDialogueBoxPositionAdjustmentTransform)
                dialogueBoxPosition.transform.localPosition = character.DialogueBoxPositionAdjustmentTransform;

            enableDialogueSFX = true;
            dialogueSFX = character.CharacterSFXData.Talking;
        }

        public void Initialize(DialogueData dialogueData)
        {
            this.dialogueData = dialogueData;
            // Null data is allowed, and then the random-dialogue entry point returns false.
            hasDialogueData = this.dialogueData != null;
        }

        public void SetInvertedDialogueBox(bool invertedDialogueBox)
        {
            this.invertedDialogueBox = invertedDialogueBox;
        }

        public bool HasDialogueTypeShowDialogueBoxRandomDialogue(DialogueTypeEnum dialogueTypeEnum,
            bool showThenHide = true, bool warningDialogueBox = false)
        {
            if (!hasDialogueData) return false;

            var value = dialogueData.HasDialogueType(dialogueTypeEnum);
            if (value) ShowDialogueBoxRandomDialogue(dialogueTypeEnum, showThenHide, warningDialogueBox);
            return value;
        }

        private void ShowDialogueBoxRandomDialogue(DialogueTypeEnum dialogueTypeEnum, bool showThenHide, bool warningDialogueBox = false)
        {
            var localizedDialogue = dialogueData.GetRandomDialogueID(dialogueTypeEnum);

            if (showThenHide)
            {
                // Only start-of-battle lines wait startOfBattleDialogueDelay; the text is chosen
                // first and captured by the delayed call.
                if (dialogueTypeEnum == DialogueTypeEnum.STARTOFBATTLE)
                    InvokeAlternatives.Invoke(this, startOfBattleDialogueDelay,
                        () => { ShowDialogueBoxThenHide(localizedDialogue, warningDialogueBox); });
                else
                    ShowDialogueBoxThenHide(localizedDialogue, warningDialogueBox);
            }
            else
                ShowDialogueBox(localizedDialogue);
        }

        private void ShowDialogueBoxThenHide(string dialogueString, bool warningDialogueBox = false)
        {
            PlayDialogueSFX();

            if (!enableDialogueBoxGameObject)
                InstantiateDialogueBox(warningDialogueBox);
            else //set active
                dialogueBox.gameObject.SetActive(true);

            dialogueBox.PopulateShowDialogueBoxThenHide(dialogueString, !enableDialogueBoxGameObject,
                enableOverrideTimeToHideDialogueBox ? overrideTimeToHideDialogueBox : 0f);
            // Kept so OnShowThenHideDialogueCustomizedPlayer can read the box's own hide time
            // after dialogueBox is cleared below.
            lastShownDialogueBox = dialogueBox;

            if (!enableDialogueBoxGameObject) //if not enableDialogueBoxGameObject it's a worldspace dialogue box, meaning it's instantiated at the canvas root
                //so we want to dettach the dialogue box from this gameobject
                dialogueBox = null;
        }

        private void InstantiateDialogueBox(bool warningDialogueBox = false)
        {
            // The pooled object is looked up by the prefab's name and parented to the canvas from
            // the transform reference.
            var dialogueBoxGameObject = ReferenceSingleton<PoolHandler>.Instance.GetObject(dialogueBoxPrefab.name,
                purifyCorruptFeedbackCanvasTransformReference.value);
            dialogueBoxGameObject.transform.position = dialogueBoxPosition.position;
            dialogueBox = dialogueBoxGameObject.GetComponent<DialogueBox>();
            // Initialize runs each time, because a pooled box may have been set up for a different
            // unit or warning state before.
            dialogueBox.Initialize(invertedDialogueBox, warningDialogueBox);
        }

        private void ShowDialogueBox(string dialogueString)
        {
            PlayDialogueSFX();

            if (!enableDialogueBoxGameObject)
                InstantiateDialogueBox();
            else //set active
                dialogueBox.gameObject.SetActive(true);

            dialogueBox.PopulateShowDialogueBox(dialogueString);
        }

        public void HideDialogueBox()
        {
            // In pooled mode this uses the box held from StartUnitDialogue or ShowDialogueBox,
            // which is not cleared afterwards.
            if (!enableDialogueBoxGameObject)
            {
                dialogueBox.HideDialogueBox(true);
                return;
            }

            // In fixed mode an inactive box is left alone, and the box is deactivated only in the
            // callback after its hide finishes.
            if (dialogueBox.gameObject.activeInHierarchy)
                dialogueBox.HideDialogueBox(() => { dialogueBox.gameObject.SetActive(false); });
        }

        public void StartUnitDialogue()
        {
            // Each conversation start in pooled mode takes a new box, and NextDialogue writes
            // later lines into that same box.
            if (!enableDialogueBoxGameObject)
                InstantiateDialogueBox();

            PlayDialogueSFX();

            // Index 0 is the first DIALOGUE line, and DialogueHandler counts from 1 after this
            // call.
            dialogueBox.PopulateShowDialogueBox(GetDialogue(0));
        }

        public void NextDialogue(int dialogueIndex)
        {
            PlayDialogueSFX();

            dialogueBox.PopulateShowDialogueBox(GetDialogue(dialogueIndex));
        }

        public void SkipTypeWritting()
        {
            dialogueBox.SkipTypewritting();
        }


        private string GetDialogue(int index)
        {
            return dialogueData.GetDialogue(DialogueTypeEnum.DIALOGUE, index);
        }

        private string GetLocalizedDialogue(string stringID)
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(stringID);
        }

        public void PlayDialogueSFX()
        {
            if (enableDialogueSFX)
                ReferenceSingleton<SFXHandler>.Instance.PlayOneInstanceOnlySFX(ref unitTalkingEventInstance, dialogueSFX);
        }

        public void OnSwitchBetweenSentinelUpgradeAndNewSentinelButtonPressed()
        {
            HideDialogueBox();
        }

        public void OnShowThenHideDialogueCustomizedPlayer(string dialogueString)
        {
            if (!showingDialogueBox)
            {
                showingDialogueBox = true;
                ShowDialogueBoxThenHide(dialogueString, true);
                // The reset is scheduled on the shared CoroutineHandler instead of this component,
                // after the override time if enabled and otherwise the shown box's
                // TimeToHideDialogueBox.
                InvokeAlternatives.Invoke(ReferenceSingleton<GalreNia.CoroutineHandler>.Instance,
                    enableOverrideTimeToHideDialogueBox ? overrideTimeToHideDialogueBox : lastShownDialogueBox.TimeToHideDialogueBox, () => showingDialogueBox = false);
            }
        }
        
        public void OnShowThenHideDialogueCustomizedSaiph(string dialogueString)
        {
            OnShowThenHideDialogueCustomizedPlayer(dialogueString);
        }

        public void SetOverrideTimeToHideDialogueBox(float overrideTimeToHideDialogueBox)
        {
            this.overrideTimeToHideDialogueBox = overrideTimeToHideDialogueBox;
        }
    }
}
