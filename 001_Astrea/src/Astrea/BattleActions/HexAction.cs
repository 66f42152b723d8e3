/*
 * Adds copies of a chosen player die to a target dice pool during battle and plays a receive
 * animation for each copy. Every public cast entry point builds the GainDiceAnimationMultipleTimes
 * coroutine and hands it to CastAction. CastAction blocks interaction, starts the coroutine
 * through CoroutineHandler and, unless told not to, requests the choose-action state. The
 * coroutine picks the die, records its discovery if needed, raises the pool count by the whole
 * amount at once, then animates each copy with a pause between copies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using NaughtyAttributes;
using GalreNia;

namespace Astrea.BattleActions
{
    [CreateAssetMenu(fileName = "GainDiceAction", menuName = "Data/Battle/Battle Actions/Enemy/Hex Action")]
    public class HexAction : BattleAction
    {
		[Header("Player Dice Pool")]
		[SerializeField] private PlayerDiceInventoryData targetPlayerDicePool;

		[Header("Dice")]
		[SerializeField] private bool bag = true;
		public bool Bag => bag;
		/// <summary>
		/// The coroutine picks the die in this order: a diceName lookup when enableDiceName is set,
		/// then a runtime die passed by the caller, then this field. The ShowIf and HideIf rules
		/// only change what the inspector shows.
		/// </summary>
		[SerializeField, ShowIf(nameof(isScriptableDie))] private Dice dice;
		[SerializeField, HideIf(nameof(runtimeDie))] private bool enableDiceName;
		[SerializeField, ShowIf(nameof(isEnableDiceName))] private string diceName;
		public string DiceName => diceName;
		[SerializeField] private bool runtimeDie;

		[Header("Receive Dice Prefab")]
		[SerializeField] private GameObject receiveDiceAnimationPrefab;

		[Header("Dice Discovered System")]
		[SerializeField] private DicesRewardsListsList dicesRewardsListsList;

		[Header("Description")]
		[SerializeField] private bool useDiceOfForDescription;
		[SerializeField, HideIf(nameof(useDiceOfForDescription))] private Tag tagHexDie;
		public bool UseDiceOfForDescription => useDiceOfForDescription;
		public Tag TagHexDie => tagHexDie;

		[Header("SFX")]
		[SerializeField] private EventReference hexSFX;

		/// <summary>
		/// Inspector-only conditions used by the ShowIf attributes above.
		/// </summary>
		private bool isEnableDiceName => enableDiceName && !runtimeDie;
		private bool isScriptableDie => !enableDiceName && !runtimeDie;

		public override void Cast(GameObject source)
		{
			CastAction(GainDiceAnimationMultipleTimes(1, source));
		}

		/// <summary>
		/// Invokes the omen callbacks, if set, before the gain starts; the no-amount Cast skips
		/// them.
		/// </summary>
		public override void CastAmount(int amount, GameObject source)
		{
			ReferenceSingleton<MiscOmensHandler>.Instance.WickedsCardOmenAction
				?.Invoke(source, ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject);

			ReferenceSingleton<MiscOmensHandler>.Instance.ResetWickedsCardOmenAction
				?.Invoke(source);

			CastAction(GainDiceAnimationMultipleTimes(amount, source));
		}

		/// <summary>
		/// afterGainDiceAnimation runs after the final pause; dontEnterChooseActionState leaves the
		/// state change to the caller.
		/// </summary>
		public void CastAmountAction(int amount, GameObject source, System.Action afterGainDiceAnimation, bool dontEnterChooseActionState = false)
		{
			CastAction(GainDiceAnimationMultipleTimes(amount, source, afterGainDiceAnimation), dontEnterChooseActionState);
		}

		public void CastWithRuntimeDie(GameObject source, Dice runtimeDie)
		{
			CastAction(GainDiceAnimationMultipleTimes(1, source, null, runtimeDie));
		}
		
		/// <summary>
		/// The choose-action state is requested right after the coroutine is started, not when it
		/// ends; work that must follow the animation goes through afterGainDiceAnimation.
		/// </summary>
		private void CastAction(IEnumerator gainDiceAnimation, bool dontEnterChooseActionState = false)
		{
			ReferenceSingleton<GameStateManager>.Instance.TryEnterNoInteractionState();
			ReferenceSingleton<CoroutineHandler>.Instance.Run(gainDiceAnimation);
			if (!dontEnterChooseActionState)
			{
				ReferenceSingleton<GameStateManager>.Instance.TryEnterChooseActionState(WaitForFramesType.WaitToUpdateCorruptionFrames);
			}
		}

		private IEnumerator GainDiceAnimationMultipleTimes(int amount, GameObject source, System.Action afterGainDiceAnimation = null, Dice runtimeDie = null)
		{
			PlayerDice playerDice;
			if (enableDiceName)
			{
				// Casts to PlayerDice with as, so a die that is not a PlayerDice yields null here.
				playerDice = ReferenceSingleton<AssetsReference>.Instance.AllPlayerDicesList.GetDice(diceName) as PlayerDice;
			}
			else if (runtimeDie != null)
            {
                playerDice = runtimeDie as PlayerDice;
			}
			else
			{
				playerDice = this.dice as PlayerDice;
			}

			if (playerDice.CompendiumItemState == CompendiumItemState.Undiscovered)
			{
				List<Dice> dices = new List<Dice>() { playerDice };
				dicesRewardsListsList.DiceDiscovered(dices);
			}

			// The pool count rises by the full amount before any animation runs. With amount 0
			// nothing animates and the callback runs at once. Example: amount 3 waits 0.15 + 0.15
			// + 0.55 = 0.85 seconds before the callback.
			targetPlayerDicePool.IncreaseDiceAmount(playerDice, amount);
			for (int i = 0; i < amount; i++)
			{
				GainDiceAnimation(source, playerDice);
				
				if (i == amount - 1)
				{
					yield return new WaitForSeconds(0.55f);
				}
				else
				{
					yield return new WaitForSeconds(0.15f);
				}
			}

			afterGainDiceAnimation?.Invoke();
		}

		private void GainDiceAnimation(GameObject source, Dice diceToGain)
		{
			ReferenceSingleton<SFXHandler>.Instance.PlaySFX(hexSFX);

			// A null source falls back to the player object so the animation has a start position.
			if (source == null) source = ReferenceSingleton<BattleHandler>.Instance.PlayerGameObject;
			ReceiveDiceAnimation receiveDiceAnimation = ReferenceSingleton<PoolHandler>.Instance.GetObject(receiveDiceAnimationPrefab.name, source.transform.position).GetComponent<ReceiveDiceAnimation>();

			Dice dice = diceToGain.InstantiateScriptableObjectTryingToCopyDiceFacesModded();

			// bag picks the destination handed to each animation: DrawPool when true, Discard when
			// false.
			receiveDiceAnimation.Initialize(bag ? BagEnum.DrawPool : BagEnum.Discard, dice, targetPlayerDicePool, 1,
				false, CompendiumItemState.Discovered); //assign dice and values to the animation

			receiveDiceAnimation.StartAnimation(false);
		}
    }
}
