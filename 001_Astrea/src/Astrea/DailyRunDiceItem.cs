/*
 * Wraps a dice item so it keeps a reference to the daily-run canvas holding it; the canvas is
 * stored before the base SetDice call fills in the dice.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using Febucci.UI;
using DG.Tweening;

namespace Astrea {
    public class DailyRunDiceItem : DiceItem {
        private DailyRunCanvas dailyRunCanvas;
        public DailyRunCanvas DailyRunCanvas => dailyRunCanvas;
        public virtual void SetDice(DailyRunCanvas dailyRunCanvas, Dice value, int count, bool isForged = false, int lineIndex = 0, int elementIndex = 0) {
            this.dailyRunCanvas = dailyRunCanvas;
            SetDice(value, count, false, isForged, lineIndex, elementIndex, true);
        }
    }
}
