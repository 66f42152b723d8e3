/*
 * Confirmation canvas for a chosen die: it shows the die in a preview, then on confirm either
 * hands it to a pending destroy-random-die reward or raises a dice event. The mode is set by the
 * entry point. OnDiceChosen clears any reward and shows the cancel button.
 * DiceChosenDestroyRandomDiceReward stores the reward and hides cancel. Both paths end in
 * DiceChosenDefault, which stores the die, fades the canvas in, fills the preview and routes
 * joystick input to this canvas.
 */
using Astrea;
using UnityEngine;
using UnityEngine.UI;
using GalreNia.Events;

public class ConfirmDiceCanvas : ConfirmDestroyDuplicateForgeCanvas
{
    #region Fields
    #region SerializeField
    [SerializeField] private DicePreviewConfirmDice dicePreviewConfirmDice;
    [SerializeField] private Image backgroundImage;
    #endregion
    #region Events
    [Header("Events")]
    [SerializeField] private DiceEvent OnDiceConfirm;
    #endregion
    #region Private
    private Dice dice;
    private DestroyRandomNonStarterDieReward destroyRandomNonStarterDieReward;
    #endregion
    #endregion
    #region Methods
    #region Public
    public void Initialize(Sprite backgroundSprite)
    {
        this.backgroundImage.sprite = backgroundSprite;
        // Sets the sprite first, then runs the base parameterless setup.
        Initialize();
    }
    public void DiceChosenDestroyRandomDiceReward(DestroyRandomNonStarterDieReward destroyRandomNonStarterDieReward, Dice dice)
    {
        // With cancel hidden, a die coming from the destroy reward can only be confirmed.
        cancelButtonZoomableInstance.gameObject.SetActive(false);
        this.destroyRandomNonStarterDieReward = destroyRandomNonStarterDieReward;
        DiceChosenDefault(dice);
    }
    public override void CancelButton()
    {
        base.CancelButton();
        dicePreviewConfirmDice.StoreDice3DSpawned();
    }
    public override void ConfirmButton()
    {
        // Joystick dice-panel input is disabled only on the plain event path, because the reward
        // path may keep this flow going.
        if (!destroyRandomNonStarterDieReward) inputManager.DisableAllDicePanelJoystickInput(true);
        dicePreviewConfirmDice.StoreDice3DSpawned();
        if (destroyRandomNonStarterDieReward)
        {
            destroyRandomNonStarterDieReward.ConfirmButtonPressed(dice);
            // If the map's next reward is still this same reward, returning here skips
            // base.ConfirmButton, so the base confirm behavior does not run while that reward
            // continues.
            if (ReferenceSingleton<AssetsReference>.Instance.MapHandler.CurrentReward.GetNextReward() == destroyRandomNonStarterDieReward) return;
        }
        else OnDiceConfirm.Raise(dice);

        base.ConfirmButton();
    }
    /// <summary>
    /// Call when the player chose a die (from forge, for example), the "dice" parameter is the chosen dice
    /// </summary>
    /// <param name="dice"></param>
    public void OnDiceChosen(Dice dice)
    {
        cancelButtonZoomableInstance.gameObject.SetActive(true);
        // Clearing the reward stops one left from an earlier call from taking over the next
        // confirm.
        destroyRandomNonStarterDieReward = null;
        DiceChosenDefault(dice);
    }
    #endregion
    #region Private
    public void DiceChosenDefault(Dice dice)
    {
        this.dice = dice;
        fadeCanvasGroup.Fade(true);
        dicePreviewConfirmDice.Populate(this.dice);
        inputManager.InitializeConfirmDestroyDuplicateForgeRewardJoystickInput(this);
    }
    #endregion
    #endregion
}
