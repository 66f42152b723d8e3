/*
 * Each frame, hands the draw-pool and discard button-up inputs to inputManager.GetUIShortcutInput
 * with callbacks that open a dice panel on a DiceBagDiscardButton.
 */
using GalreNia.Variables;
using System;
using UnityEngine;

namespace Astrea.GameStates
{
	[CreateAssetMenu(fileName = "DrawPoolDiscardMouseKeyboardAction", menuName = "Data/Battle/Actions/DrawPoolDiscardMouseKeyboard Action")]
	public class DrawPoolDiscardMouseKeyboardAction : Action
	{
		[SerializeField] private TransformReference diceBagButtonTransformReference;
		[SerializeField] private TransformReference discardButtonTransformReference;

		public override void OnStartState()
		{}

		public override void OnEndState()
		{}
		
		public override void Execute(float d)
		{
			//Drawpoolの表示
			inputManager.GetUIShortcutInput(inputManager.GetDrawPoolButtonUp(), delegate
			{
				// Looks only on the dice bag button's own object.
				diceBagButtonTransformReference.value.GetComponent<DiceBagDiscardButton>().OpenDicePanel();
			});
			
			inputManager.GetUIShortcutInput(inputManager.GetDiscardButtonUp(), delegate
			{
				// GetComponentInParent also searches ancestors, so this reference may point at a
				// child of the button.
				discardButtonTransformReference.value.GetComponentInParent<DiceBagDiscardButton>().OpenDicePanel();
			});
		}

	}
}
