/*
 * Handles keyboard shortcuts each frame in the action-choosing state. The end-turn key clicks the
 * end-turn button if ending is allowed, or shows the end-turn description otherwise. Numbered keys
 * pick up runes.
 */
using Astrea.BattleActions;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea.GameStates {
    [CreateAssetMenu(fileName = "ChooseActionStateMouseKeyboardAction", menuName = "Data/Battle/Actions/ChooseActionStateMouseKeyboard Action")]
    public class ChooseActionStateMouseKeyboardAction : Action {
        [SerializeField] private ChooseActionState chooseActionState;
        [SerializeField] private EndTurnDescriptionData endTurnDescriptionData;
        
        public override void OnStartState() {
            base.OnStartState();
        }

        public override void Execute(float d) {
            #region End Turn
			if (inputManager.GetEndTurnButtonUp()) {
                if (chooseActionState.EndTurnAvailable) {
                    chooseActionState.EndTurnButtonZoomableInstanceReference.Value.GetComponent<Button>().onClick.Invoke();
                }
                else {
                    endTurnDescriptionData.OnMouseOver();
                }
            }
			#endregion End Turn

			ReferenceSingleton<PlayerDiceHandPositioningAnimationManager>.Instance.CheckShortcutInputDiceStartFollowingMouse();
			// Nulls are removed so each key index maps to a present rune; the loop reads one key
			// input per rune, so GetVirtuesButtonUpInputs needs at least that many entries.
			var duplicatedRuneInstances = inputManager.RunesPanelInitializer.RuneInstances.Duplicate();
			duplicatedRuneInstances.RemoveNullObjects();
			for (int i = 0; i < duplicatedRuneInstances.Count; i++) {
				if (inputManager.GetVirtuesButtonUpInputs[i].Invoke()) {
					// Keys count from the end: with 3 runes, key 0 picks index 2 and key 2 picks
					// index 0.
					duplicatedRuneInstances[duplicatedRuneInstances.Count - i - 1].StartFollowingMouse();
				}
			}
        }
    }
}
