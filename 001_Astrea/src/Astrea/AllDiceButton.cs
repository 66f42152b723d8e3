/*
 * Connects one button and one change notification to other systems. Pressing the button raises an
 * event that carries the player's full dice inventory, so a listener can show it on a canvas. A
 * dice-change callback passes on to the omens handler's check.
 */
using GalreNia.Events;
using UnityEngine;


namespace Astrea
{
    public class AllDiceButton : MonoBehaviour
    {
        #region Serialized Fields

        [Header("Dice Pools")]
        [SerializeField] private PlayerDiceInventoryData playerAllDice = default;
        [SerializeField] private PlayerDiceInventoryDataEvent OnShowPoolAllDiceCanvas = default;

        #endregion Serialized Fields

        #region Methods

        public void ShowAllDiceButtonPressed()
        {
            OnShowPoolAllDiceCanvas.Raise(playerAllDice);
        }

        public void OnPlayerAllDiceChange()
        {
            ReferenceSingleton<PurifyOmensHandler>.Instance.DiceAddedToDicePoolCheckDicesmithHelmetAction();
        }

        #endregion Methods
    }
}
