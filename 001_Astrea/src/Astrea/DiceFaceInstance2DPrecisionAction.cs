/*
 * Die face item for the precision choice: Initialize stores the action, and OnDiceFaceChosen
 * reports this face to it, so Initialize must run first.
 */
namespace Astrea
{
    public class DiceFaceInstance2DPrecisionAction : DiceFaceInstance2D
    {
        private BattleActions.PrecisionAction precisionAction;

        public void Initialize(BattleActions.PrecisionAction precisionAction)
        {
            this.precisionAction = precisionAction;
        }

        public void OnDiceFaceChosen()
        {
            precisionAction.DiceFaceChosen(diceFace);
        }
    }
}
