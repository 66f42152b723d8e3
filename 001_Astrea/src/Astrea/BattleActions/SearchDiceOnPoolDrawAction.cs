/*
 * Handles a die picked in the search panel: it lowers that die's count in the pool, draws that
 * specific die through DiceDrawingHandler, and hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "SearchDiceOnPoolDrawAction", menuName = "Data/Battle/Battle Actions/Tactical Actions/SearchDiceOnPoolDraw Action")]
    public class SearchDiceOnPoolDrawAction : SearchDiceOnPoolAction
    {
        [Header("SearchDiceOnPoolAction Specifics")]
        [SerializeField] private bool drawFromDiscard = false;

        public override void DiceChosen(Dice dice)
        {
            poolToChooseFrom.DecreaseDiceAmount(dice);
            List<Dice> diceList = new List<Dice>();
            diceList.Add(dice);
            ReferenceSingleton<DiceDrawingHandler>.Instance.DrawSpecificDiceFromSinglePool(diceList, drawFromDiscard);
            OnHideSearchDiceOnPoolCanvas.Raise();
        }
    }
}
