/*
 * Drives one UI button that opens a dice panel. The button is usable only during battle while its
 * assigned dice inventory holds at least one die, and its counter is hidden once battle ends.
 * Awake can swap in the current character's own sprite. The OnTryOpen handlers click the button
 * only when it is interactable, so DisableIfNoDiceOrNotOnBattle or a state handler must set that
 * flag first. OpenDicePanel checks only the dice count.
 */
using UnityEngine;
using UnityEngine.UI;
using NaughtyAttributes;

namespace Astrea
{
    public class DiceBagDiscardButton : MonoBehaviour
    {
        #region Fields
        [Header("Components")]
        [SerializeField] private Button button;
        /// <summary>
        /// Its dice count gates both the interactable state and OpenDicePanel. Whether this is the
        /// draw pool or the discard pile depends on the asset assigned.
        /// </summary>
        [SerializeField] private PlayerDiceInventoryData dicePool;
        [SerializeField] private GameObject counterText;

        [Header("Player Data")]
        [SerializeField] private bool customSpritePerCharacter;
        /// <summary>
        /// Used only when customSpritePerCharacter is set, and ShowIf hides the field otherwise. If
        /// the flag and the character's EnableSprite are both true, this must be assigned or Awake
        /// throws.
        /// </summary>
        [SerializeField, ShowIf("customSpritePerCharacter")] private Image buttonImage;
        #endregion
        #region MonoBehaviour
        private void Awake()
        {
            if (customSpritePerCharacter && ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.EnableSprite)
            {
                buttonImage.sprite = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.AstrariumSprite;
                // The offset is added to the current world position, so each call to Awake moves
                // the image once more.
                buttonImage.transform.position += ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.AstrariumSpritePositionAdjustment;
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// UnityEvent: GameObject class
        /// </summary>
        public void DisableIfNoDiceOrNotOnBattle()
        {
            // Example: in a battle state with 0 dice this is false, and outside battle it is false
            // whatever the count.
            button.interactable = !ReferenceSingleton<GameStateManager>.Instance.CurrentGameStateIsNonBattleState()
            && dicePool.GetDicesAmount() > 0;
        }

        /// <summary>
        /// UnityEvent: PlayerInput class
        /// </summary>
        public void OpenDicePanel()
        {
            // Unlike TryOpenDicePanel, this ignores interactable and the battle state and checks
            // only for an empty pool.
            if(dicePool.GetDicesAmount() == 0) return;
            
            // Invoking onClick runs the inspector-wired listeners directly, the same as a real
            // click.
            button.onClick.Invoke();
        }
        #endregion
        #region BattleGameStateManager Cast
        /// <summary>
        /// With PlayerDiceInventoryData compiled with "DrawPool"
        /// </summary>
        public void OnTryOpenDrawPoolPanel()
        {
            TryOpenDicePanel();
        }

        /// <summary>
        /// With PlayerDiceInventoryData compiled with "Discard"
        /// </summary>
        public void OnTryOpenDiscardPanel()
        {
            TryOpenDicePanel();
        }

        /// <summary>
        /// Both draw-pool and discard requests share this gate, so a button that is not
        /// interactable ignores them.
        /// </summary>
        private void TryOpenDicePanel()
        {
            if (button.interactable)
            {
                button.onClick.Invoke();
            }
        }

        /// <summary>
        /// The reward, end-of-battle and map handlers are identical: hide the counter and lock the
        /// button.
        /// </summary>
        public void OnStartPlayerRewardState()
        {
            counterText.SetActive(false);
            button.interactable = false;
        }

        public void OnStartEndOfBattleState()
        {
            counterText.SetActive(false);
            button.interactable = false;
        }

        public void OnStartMapState()
        {
            counterText.SetActive(false);
            button.interactable = false;
        }

        /// <summary>
        /// Only the counter is restored here. Interactable stays false until
        /// DisableIfNoDiceOrNotOnBattle runs again.
        /// </summary>
        public void OnEnableDrawPoolAndDiscardCounterText()
        {
            counterText.SetActive(true);
        }
        #endregion
    }
}
