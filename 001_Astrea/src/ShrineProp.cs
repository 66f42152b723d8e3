/*
 * Runs the shrine scene. Initialize starts an optional looping sound and raises the shrine music
 * and hide-heart events. After a delay it shows one button per event entry and a dialogue box over
 * the player, then hands input to the shrine. EventButtonPressed closes the choices, and OnGoToMap
 * pools the prop and stops the loop.
 */
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using NaughtyAttributes;
using UnityEngine;
using Astrea;

public class ShrineProp : RewardsProp
{
   [Header("Delay To Show DialogueBox")]
   [SerializeField] private float delayToShowDialogueBox;

   [Header("Events")] 
   [SerializeField] private VoidEvent OnHideHeartIcon;
   [SerializeField] private VoidEvent OnPlayShrineBGM;

   [Header("References")]
   [SerializeField] private GameObjectReference playerGameObjectReference;
   
   [Header("Components")]
   [SerializeField] private EventButton[] eventButtons;
   [SerializeField] private DialogueBox dialogueBox;
   
   [Header("SFX")]
   [SerializeField] private bool shrineProp;
   [ShowIf("shrineProp")]
   [SerializeField] private FMODUnity.EventReference shrineSFXLoopSFX;
   [ShowIf("shrineProp")]
   [SerializeField] private float delayToPlayShrineSFXLoopSFXEventInstance;

   /// <summary>
   /// Filled by reference when the loop starts, so that OnGoToMap can stop the same instance.
   /// </summary>
   private FMOD.Studio.EventInstance shrineSFXLoopSFXEventInstance;

   private const string PrayForAstreaID = "PrayForAstreaID";
   
   public EventButton[] EventButtons => eventButtons;

   public void EventButtonPressed()
   {
      for (int i = 0; i < eventButtons.Length; i++)
      {
         // Every button is turned off so that no second choice can be made while the box hides.
         eventButtons[i].ToggleButton(false);
      }
      
      dialogueBox.HideDialogueBox(() =>
      {
         // The box is only deactivated once its hide has completed.
         dialogueBox.gameObject.SetActive(false);
      });

   }

   public void Initialize(ButtonCustomEventSetup buttonCustomEventSetup)
   {
      if (shrineProp)
      {
         InvokeAlternatives.Invoke(this, delayToPlayShrineSFXLoopSFXEventInstance, () =>
         {
            ReferenceSingleton<SFXHandler>.Instance.PlaySFXWithEventInstanceReference(ref shrineSFXLoopSFXEventInstance, shrineSFXLoopSFX);
         });
      }
      
      OnPlayShrineBGM.Raise();
      OnHideHeartIcon.Raise();

      InvokeAlternatives.Invoke(this, delayToShowDialogueBox, () =>
      {
         // All buttons are hidden first, then the first N are shown for N entries, so the setup
         // must not hold more entries than there are buttons.
         eventButtons.InteractThroughItems((button) => button.gameObject.SetActive(false));

         EventButtonData[] eventButtonDatas = buttonCustomEventSetup.GetEventButtonDatas();
         
         for (int i = 0; i < eventButtonDatas.Length; i++)
         {
            eventButtons[i].gameObject.SetActive(true);
            eventButtons[i].InitializeShrine(eventButtonDatas[i], this);
         }

         // The box is placed at the player's UnitDialogue anchor, which is read from the shared
         // player reference when the delay elapses.
         Vector3 dialogueBoxPosition = playerGameObjectReference.value.GetComponent<UnitDialogue>().DialogueBoxPosition.position;
         dialogueBox.transform.position = dialogueBoxPosition;
         dialogueBox.gameObject.SetActive(true);
         dialogueBox.PopulateShowDialogueBox(ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(PrayForAstreaID));
         playerGameObjectReference.value.GetComponent<UnitDialogue>().PlayDialogueSFX();

         // Shrine input is hooked 0.4 seconds after the box appears, scheduled on the
         // CoroutineHandler singleton rather than on this object.
         InvokeAlternatives.Invoke(ReferenceSingleton<CoroutineHandler>.Instance, 0.4f, () =>
         {
            ReferenceSingleton<InputManager>.Instance.InitializeShrineJoystickInput(this);
         });
      });
   }

   public override void OnGoToMap()
   {
      base.OnGoToMap();

      if (shrineProp)
      {
         ReferenceSingleton<SFXHandler>.Instance.StopSFX(ref shrineSFXLoopSFXEventInstance);
      }
      
   }
}
