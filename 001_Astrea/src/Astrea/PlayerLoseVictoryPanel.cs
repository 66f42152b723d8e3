/*
 * Drives the end-of-run screen for both a win and a loss. Initialize hides dialogue input and
 * centres the camera, then shows buttons based on the result and on demo mode, and registers the
 * canvas with InputManager using those same flags. ContinueButtonPressed picks one of three
 * routes: the demo unlock animation, the Astrea purified cutscene on a victory in area index 3, or
 * a background fade followed by the score panel. The cutscene handler calls FinalCutsceneEnded,
 * which marks the cutscene as done and restores the continue button. The next press then goes to
 * the score panel.
 */
using DG.Tweening;
using UnityEngine;

namespace Astrea
{
	public class PlayerLoseVictoryPanel : MonoBehaviour
	{
		[Header("Components and Assets")]
        [SerializeField] private GameObject losePanel=default;
        [SerializeField] private GameController gameController=default;
        [SerializeField] private VictoryDefeatScorePanel victoryDefeatScorePanel=default;
        [SerializeField] private GameObject continueButton=default;
        [SerializeField] private GalreNia.Events.VoidEvent OnMoveCameraToCenter=default;
        [SerializeField] private UnityEngine.UI.Image backgroundFade=default;
        [SerializeField] private FinalVictoryPanel finalVictoryPanel=default;
        [SerializeField] private GameObject tryAgainButton=default;
        [SerializeField] private GameObject newRunButton=default;
        [SerializeField]private RectTransform tryAgainMainMenuButtonsHolder=default;
        [SerializeField] private RectTransform demoButtonsPosition=default;

        [Header("Astrea Purified Cutscene")] 
        [SerializeField] private MapHandler mapHandler=default;
        [SerializeField] private GameObject astreaPurifiedCutsceneHandlerPrefab=default;

        [Header("Events")] 
        [SerializeField] private GalreNia.Events.VoidEvent OnHideDialogueInputCanvas=default;
        
        /// <summary>
        /// Stored by Initialize and reused by ContinueButtonPressed and FinalCutsceneEnded, so both
        /// handlers act on the result the panel was opened with.
        /// </summary>
        private bool victory = false;
        /// <summary>
        /// Stays false until FinalCutsceneEnded runs. While it is false, a victory in area index 3
        /// starts the cutscene again on each press.
        /// </summary>
        private bool finalCutsceneEnded=false;
        public GameObject ContinueButton => continueButton;
        public RectTransform TryAgainMainMenuButtonsHolder => tryAgainMainMenuButtonsHolder;

        public void Initialize(bool victory)
        {
            OnHideDialogueInputCanvas.Raise();
            
            this.victory = victory;
            
            OnMoveCameraToCenter.Raise();

            // On victory, the continue button and the final victory panel are shown, and the lose
            // panel is left as it is.
            if (victory)
            {
                continueButton.SetActive(true);
                finalVictoryPanel.gameObject.SetActive(true);
                finalVictoryPanel.Initialize();
            }

            else
            {
                losePanel.SetActive(true);

                // In a demo loss, IsCellariusUnlockedDemo decides which controls appear. If it is
                // false, only the continue button shows; if it is true, only the
                // try-again/main-menu holder shows and the run is saved at once. Both are moved to
                // demoButtonsPosition's y.
                if (gameController.IsDemo)
                {
                    continueButton.SetActive(!victoryDefeatScorePanel.IsCellariusUnlockedDemo());
                    continueButton.transform.SetYPosition(demoButtonsPosition.position.y);
                    
                    tryAgainMainMenuButtonsHolder.gameObject.SetActive(victoryDefeatScorePanel.IsCellariusUnlockedDemo());
                    tryAgainMainMenuButtonsHolder.transform.SetYPosition(demoButtonsPosition.position.y);

                    if (victoryDefeatScorePanel.IsCellariusUnlockedDemo())
                    {
                        victoryDefeatScorePanel.EndOfTheRunSaving();
                    }
                }
                else
                {
                    continueButton.SetActive(true);
                }
            }
            
            // Try again is offered only on a loss, and new run is hidden on both paths.
            tryAgainButton.SetActive(!victory);
            newRunButton.SetActive(false);
            
            // Input registration runs after all the SetActive calls and gets the same flags, so
            // navigation matches the buttons that are visible.
            ReferenceSingleton<InputManager>.Instance.InitializeLoseFinalVictoryCanvas(this,victory,gameController.IsDemo,
	            victoryDefeatScorePanel.IsCellariusUnlockedDemo());
        }
        
        public void ContinueButtonPressed()
        {
            // The button fades on every press, before the route is chosen.
            continueButton.GetComponent<FadeCanvasGroup>().Fade();
            
            // In a demo, every press goes to the Cellarius unlock animation, whatever the result.
            if (gameController.IsDemo)
            {
	            victoryDefeatScorePanel.DemoUnlockCellariusAnimation();
                return;
            }
            
            // A new handler instance is created on each qualifying press. It receives this panel
            // so it can call FinalCutsceneEnded when the cutscene finishes.
            if (victory&&mapHandler.CurrentAreaIndex==3&&!finalCutsceneEnded)
            {
	            Instantiate(astreaPurifiedCutsceneHandlerPrefab).GetComponent<AstreaPurifiedCutsceneHandler>().Initialize(this);
                return;
            }
            
            // The remaining case: a background fade coroutine runs on this component while the
            // score panel opens with the stored result.
            StartCoroutine(backgroundFade.FadeSprite(0.8f, 0.4f));
            victoryDefeatScorePanel.Initialize(victory);
        }

        /// <summary>
        /// The flag is set first, so the next continue press skips the cutscene. The button is
        /// reactivated, made interactable and re-registered with input using the original flags.
        /// </summary>
        public void FinalCutsceneEnded()
        {
	        finalCutsceneEnded = true;
	        
	        continueButton.gameObject.SetActive(true);

	        continueButton.GetComponent<CanvasGroup>().interactable = true;
	        ReferenceSingleton<InputManager>.Instance.InitializeLoseFinalVictoryCanvas(this,victory,gameController.IsDemo,
		        victoryDefeatScorePanel.IsCellariusUnlockedDemo());
        }
	}
}
