/*
 * Serializable record of one virtue slot: its action, value, slot index and an optional replaced
 * action. RunesPanelInitializer reindexes it and RuneInstance displays it.
 */
using NaughtyAttributes;
using UnityEngine;

namespace Astrea.BattleActions
{

    [System.Serializable]
    public class Rune : ActionFace
    {
        [ShowIf("EnableSecondAction")]
        [AllowNesting]
        public BattleAction ReplacedBattleAction = null;
        public int index;

        public Rune(string FaceName, int ActionValue, BattleAction BattleAction, int index, BattleAction ReplacedBattleAction = null)
        {
            this.FaceName = FaceName;
            this.ActionValue = ActionValue;
            this.index = index;
            this.ReplacedBattleAction = ReplacedBattleAction;

            // A null BattleAction leaves the inherited value untouched.
            if (BattleAction != null)
                this.BattleAction = BattleAction;
        }
    }
}
