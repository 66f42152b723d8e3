/*
 * A dice item that also remembers the HorizontalStarterDiceSet that spawned it. This lets the
 * starter dice preview reach that set's zoomable instances and move its cursor.
 */
namespace Astrea
{
    public class StarterDiceSetsModDiceItem : DiceItem
    {
        #region Fields
        private HorizontalStarterDiceSet horizontalStarterDiceSet;
        #endregion

        #region Properties
        public HorizontalStarterDiceSet HorizontalStarterDiceSet { get => horizontalStarterDiceSet; }
        #endregion

        public virtual void SetDice(HorizontalStarterDiceSet horizontalStarterDiceSet, Dice value, int count, bool isForged = false,
            int lineIndex = 0, int elementIndex = 0)
        {
            this.horizontalStarterDiceSet = horizontalStarterDiceSet;
            // Only isForged and the two indices are passed through from the caller; the other two
            // flags are fixed here.
            SetDice(value, count, false, isForged, lineIndex, elementIndex, true);
        }
    }
}
