/*
 * Runs the sentinel shop tutorial as a chain of highlight animations on shader properties of the
 * highlight renderer, each chain ending by unlocking the next dialogue. SentinelShopPanel
 * instantiates it and calls Initialize right away, and Start reads the panel set there. Dialogue
 * ends call FirstDialogueSequenceEnded, SecondDialogueSequenceEnded and ThirdDialogueSequenceEnded
 * in turn to move the highlight. The last of these restores the feedback canvas sorting, sets up
 * shop joystick input, saves that the tutorial was shown and destroys the handler.
 */
using GalreNia.Events;
using GalreNia.TunerLibrary;
using GalreNia.Variables;
using UnityEngine;

namespace Astrea
{
    public class SentinelShopTutorialHandler : HighlightHandler
    {
        [Header("Components and Assets")]
        [SerializeField]
        private DialogueHandler dialogueHandler;
        [SerializeField]
        private InjectedUnitDialogueGetter saiphInjectedUnitDialogueGetter;
        [SerializeField]
        private CanvasReference purifyCorruptFeedbackCanvasReference;
        [SerializeField]
        private SaveSystem saveSystem;
        [SerializeField]
        protected ZoomableInstanceEvent OnMovedToNewZoomableInstanceShopReward;

        private SentinelShopPanel sentinelShopPanel;

        #region UnityMethods

        private void Start()
        {
            // Focus moves to the first new-companion slot; this needs at least one slot and the
            // panel from Initialize.
            OnMovedToNewZoomableInstanceShopReward.Raise(sentinelShopPanel.NewCompanionRewardInstances.First().GetComponent<ZoomableInstance>());
            
            // The feedback canvas is lifted to another sorting layer at order 100 for the
            // tutorial; ThirdDialogueSequenceEnded puts it back on its feedback layer at order 0.
            purifyCorruptFeedbackCanvasReference.Value.sortingLayerName = "DicePreview-UpperHUD";
            purifyCorruptFeedbackCanvasReference.Value.sortingOrder = 100;

            #region InitializeHighlightAnimation
            // The highlight starts with threshold 2.2 and the first shape, and HighlightSentinels
            // then animates the threshold down to 0.2.
            highlightSpriteRenderer.SetRendererFloat(mpb, "_Threshold", 2.2f);
            highlightSpriteRenderer.SetRendererFloat(mpb, "_CenterX", 0.344f);
            highlightSpriteRenderer.SetRendererFloat(mpb, "_CenterY", 0.500f);
            highlightSpriteRenderer.SetRendererFloat(mpb, "_CircleSizeX", 0.493f);
            highlightSpriteRenderer.SetRendererFloat(mpb, "_CircleSizeY", 0.755f);
            #endregion
            
            // The first highlight starts half a second after Start.
            this.Invoke(0.5f, () =>
            {
                //FIRST DIALOGUE SEQUENCE
                HighlightSentinels();
            });
        }

        #endregion UnityMethods

        //SentinelShopPanel calling after initialization
        public void Initialize(UnitDialogue saiphUnitDialogue, SentinelShopPanel sentinelShopPanel)
        {
            // Stores the panel for Start and the final step, and points the injected dialogue
            // getter at the panel's dialogue.
            this.sentinelShopPanel = sentinelShopPanel;
            saiphInjectedUnitDialogueGetter.Initialize(saiphUnitDialogue);
        }
        
        private void HighlightSentinels()
        {
            #region HighlightAnimation

            highlightSpriteRenderer.SetRendererFloat(mpb, "_CenterX", 0.344f);
            highlightSpriteRenderer.SetRendererFloat(mpb, "_CenterY", 0.500f);
            highlightSpriteRenderer.SetRendererFloat(mpb, "_CircleSizeX", 0.493f);
            highlightSpriteRenderer.SetRendererFloat(mpb, "_CircleSizeY", 0.755f);

            // Only the threshold is animated here; the dialogue is unlocked from its completion
            // callback.
            HighLightAnimation("_Threshold", 0.2f, 
                () => dialogueHandler.UnlockAndPlayNextDialogue());

            #endregion
        }

        public void FirstDialogueSequenceEnded()
        {
            //SECOND DIALOGUE SEQUENCE
            #region HighlightAnimation

            HighLightAnimation("_CenterY", 0.337f);
            // The next dialogue is unlocked from the callback of the last of the three animations
            // only.
            HighLightAnimation("_CircleSizeX", 0.372f);
            HighLightAnimation("_CircleSizeY", 0.112f, 
                () => dialogueHandler.UnlockAndPlayNextDialogue());
            
            #endregion
        }

        public void SecondDialogueSequenceEnded()
        {
            #region HighlightAnimation

            // Joystick and pointer input get different highlight targets.
            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                HighLightAnimation("_CenterY", 0.076f);
                HighLightAnimation("_CircleSizeX", 0.15f);
                HighLightAnimation("_CircleSizeY", 0.055f, 
                    () => dialogueHandler.UnlockAndPlayNextDialogue());

            }
            else
            {
                HighLightAnimation("_CenterY", 0.13f);
                HighLightAnimation("_CircleSizeX", 0.199f);
                HighLightAnimation("_CircleSizeY", 0.144f, 
                    () => dialogueHandler.UnlockAndPlayNextDialogue());
            }
            
            #endregion
        }
        
        public void ThirdDialogueSequenceEnded()
        {
            #region HighlightAnimation

            if (ReferenceSingleton<InputManager>.Instance.IsJoystickBeingUsed)
            {
                //already playing animation
                
                HighLightAnimation("_CenterY", 0.13f);
                HighLightAnimation("_CircleSizeX", 0.199f);
                HighLightAnimation("_CircleSizeY", 0.144f);
            }
            
            // Growing the threshold to 50 ends the highlight. The cleanup in the callback runs
            // only after that animation finishes.
            HighLightAnimation("_Threshold", 50, () =>
            {
                purifyCorruptFeedbackCanvasReference.Value.sortingLayerName = "DicePreview-FeedbackCanvas";
                purifyCorruptFeedbackCanvasReference.Value.sortingOrder = 0;
                    
                ReferenceSingleton<InputManager>.Instance.InitializeSentinelShopJoystickInput(sentinelShopPanel);

                ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.SentinelShopTutorialShowed = true;

                saveSystem.SaveSentinelShopTutorialShowed(true);

                //TUTORIAL STEP END
                Destroy(gameObject);
            });
            
            #endregion
        }
        
    }
}
