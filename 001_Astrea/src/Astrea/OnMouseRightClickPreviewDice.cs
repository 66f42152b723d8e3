/*
 * Turns a right click on a die in the UI into a dice preview. Execute raycasts the UI under the
 * mouse, stores the owner of the die it finds in the shared reference, then raises the show event.
 * While the preview is open, Execute only waits for either button to go down and then calls
 * TryTurnOffDicePreview, which undoes those steps and raises the hide event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;

namespace Astrea
{
    // Mouse dice preview: a right click on a die shows its preview; the next click closes it.
    [CreateAssetMenu(fileName = "OnMouseRightClickPreviewDice", menuName = "Data/Battle/Actions/OnMouseRightClickPreviewDice")]
    public class OnMouseRightClickPreviewDice : GameStates.Action
    {
        [Header("Events")]
        [SerializeField] private DiceEvent OnShowDicePreview = default;
        [SerializeField] private VoidEvent OnHideDicePreview = default;

        [Header("References")]
        [SerializeField] private GameObjectReference actionDescriptionActionOwnerReference = default;

        [NonSerialized] private bool dicePreviewOn;
        public bool DicePreviewOn => dicePreviewOn;

        public void OnReset()
        {
            dicePreviewOn = false;
        }

        public override void Execute(float d)
        {
            // The open preview takes every click and returns, so the click that closes it never
            // opens a new preview in the same frame.
            if (dicePreviewOn)
            {
                if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
                {
                    TryTurnOffDicePreview();
                }
                return;
            }

            if (!Input.GetMouseButtonDown(1))
            {
                return;
            }

            List<RaycastResult> results = MouseInputUtility.GetUIObjectsOverMouse();
            if (results.Count == 0)
            {
                return;
            }

            // Only the topmost UI hit counts. GetComponentInParent also finds the die when the hit
            // is one of its child graphics.
            DiceInstance dice = results.First().gameObject.GetComponentInParent<DiceInstance>();
            if (dice == null)
            {
                return;
            }

            // The owner is set before the event is raised, so listeners of OnShowDicePreview can
            // already read it.
            actionDescriptionActionOwnerReference.Set(dice.ActionOwner);
            OnShowDicePreview.Raise(dice.Dice);
            dicePreviewOn = true;
        }

        public void TryTurnOffDicePreview()
        {
            // This guard keeps the hide event from firing when the method is called from outside
            // while no preview is open.
            if (!dicePreviewOn)
            {
                return;
            }

            actionDescriptionActionOwnerReference.Set(null);
            dicePreviewOn = false;
            OnHideDicePreview.Raise();
        }
    }
}
