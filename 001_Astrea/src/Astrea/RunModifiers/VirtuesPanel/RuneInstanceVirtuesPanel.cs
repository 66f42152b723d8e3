/*
 * Rune entry in the virtues panel that remembers whether it was opened from action selection. A
 * click is sent to SelectActionState when that flag is set, and to SelectVirtueOnCorruptionMeter
 * otherwise. The flag also decides whether the description panel runs its extra check.
 */
using Astrea.BattleActions;

namespace Astrea.RunModifiers.VirtuesPanel
{
    public class RuneInstanceVirtuesPanel : RuneInstance
    {
        private bool isFromSelectAction;

        #region Custom

        /// <summary>
        /// The three-argument override resets the flag to false, so the flag must be set after that
        /// call.
        /// </summary>
        public void Initialize(Rune rune, RunesPanel runesPanel, bool noConditionRune, bool isFromSelectAction)
        {
            Initialize(rune, runesPanel, noConditionRune);

            this.isFromSelectAction = isFromSelectAction;
        }

        public override void Initialize(Rune rune, RunesPanel runesPanel, bool noConditionRune = false)
        {
            isFromSelectAction = false;
            
            // The base always receives false here, whatever noConditionRune was.
            base.Initialize(rune, runesPanel, false);
        }

        public void OnClick()
        {
            if (isFromSelectAction)
            {
                VirtuesPanel.Instance.SelectActionState(rune);
            }
            else
            {
                VirtuesPanel.Instance.SelectVirtueOnCorruptionMeter(rune);
            }
        }
        
        public override void InitializeActionDescriptionPanel()
        {
            base.InitializeActionDescriptionPanel();
            
            // The extra description check runs only for runes opened from action selection.
            if (isFromSelectAction)
            {
                CheckDisableActionDescriptionPanelDescription();
            }
        }

        #endregion
    }
}
