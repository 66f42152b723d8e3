/*
 * Binds the generic ChooseSetsPanel to starter dice sets. The base hooks read the character's
 * default and custom inventory item lists and each set's item list and ids, and the panel saves or
 * deletes the chosen set under the current character's name. While a dice preview opened from this
 * panel is up, the panel tells the base update to hold back. Closing the preview also hides it
 * and, with a joystick, puts hover back on the current set.
 */
using System.Collections.Generic;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Astrea
{
	public class ChooseStarterDiceSetsPanel : ChooseSetsPanel<InventoryItem, CharacterDice.ModStarterDiceSetsInfo, CharacterDice.StarterDiceSetInfo>
	{
		[Header("Assets")]
		[SerializeField]
		private ChooseStarterDiceSetsPanelDicePreview chooseStarterDiceSetsPanelDicePreview;

		[Header("Events")]
		[SerializeField]
		private VoidEvent onResetClickStarterDiceSetsEvent;

		/// <summary>
		/// Raised one frame after OnShowDicePreviewStarterDiceSets and cleared only by
		/// OnHideDicePreviewStarterDiceSets.
		/// </summary>
		private bool isOnDicePreview;

		protected override List<InventoryItem> GetItemsList(CharacterDice.StarterDiceSetInfo setInfo)
		{
			return setInfo.inventoryItemList;
		}

		protected override string GetSetId(CharacterDice.StarterDiceSetInfo setInfo)
		{
			return setInfo.SetId;
		}

		protected override List<CharacterDice.StarterDiceSetInfo> GetSetInfoList(CharacterDice.ModStarterDiceSetsInfo modInfos)
		{
			return modInfos.StarterDiceSetInfosList;
		}

		protected override string GetPublishedId(CharacterDice.ModStarterDiceSetsInfo modInfos)
		{
			return modInfos.PublishedId;
		}

		protected override List<CharacterDice.ModStarterDiceSetsInfo> GetCustomItems(Character currentCharacter)
		{
			return currentCharacter.CharacterDice.CustomInventoryItemsList;
		}

		protected override List<InventoryItem> GetDefaultItems(Character currentCharacter)
		{
			return currentCharacter.CharacterDice.DefaultInventoryItems;
		}

		/// <summary>
		/// With no saved key for this character name, the method returns false and leaves both
		/// outputs as empty strings.
		/// </summary>
		protected override bool VerifySaveSystem(Character currentCharacter, out string setIdSelected, out string publishedIdSelected)
		{
			setIdSelected = "";
			publishedIdSelected = "";
			if (saveSystem.HasModStarterDiceSetSelectionSaveKey(currentCharacter.CharacterName))
			{
				SaveSystem.ModStarterDiceSetSave modInventoryItemSetSave = saveSystem.LoadModStarterDiceSetSelection(currentCharacter.CharacterName);
				setIdSelected = modInventoryItemSetSave.SetId;
				publishedIdSelected = modInventoryItemSetSave.PublishedId;
				return true;
			}
			return false;
		}

		protected override bool HasOtherUpdateRestriction()
		{
			return isOnDicePreview;
		}

		/// <summary>
		/// The published id and set id are written under the current run character's name, matching
		/// the key that VerifySaveSystem and DeleteSetSelection use.
		/// </summary>
		protected override void SaveSetSelection(IHorizontalSet<InventoryItem> currentHorizontalSetSelected)
		{
			SaveSystem.ModStarterDiceSetSave modInventoryItemSetSave = default(SaveSystem.ModStarterDiceSetSave);
			modInventoryItemSetSave.PublishedId = CurrentHorizontalSetSelected.GetPublishedId();
			modInventoryItemSetSave.SetId = CurrentHorizontalSetSelected.GetSetId();
			saveSystem.SaveModStarterDiceSetSelection(modInventoryItemSetSave, ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName);
		}

		protected override void DeleteSetSelection()
		{
			saveSystem.DeleteModStarterDiceSetSelectionSaveKey(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName);
		}

		public void OnHideDicePreviewStarterDiceSets()
		{
			// Calls made while no preview is open are ignored, so the dice preview is hidden and
			// the reset event raised only once per preview.
			if (isOnDicePreview)
			{
				chooseStarterDiceSetsPanelDicePreview.OnHideDicePreview();
				isOnDicePreview = false;
				onResetClickStarterDiceSetsEvent.Raise();
				if (inputManager.IsJoystickBeingUsed)
				{
					// A negative navigation index is treated as the first set, so the joystick
					// hover returns to a valid entry of horizontalSetList.
					if (indexCurrentSetNavigation < 0)
					{
						indexCurrentSetNavigation = 0;
					}
					horizontalSetList[indexCurrentSetNavigation].MouseOverCurrentZoomable();
				}
			}
		}

		public void OnShowDicePreviewStarterDiceSets(Dice dice)
		{
			// Deferred by a frame through InvokeAlternatives, so the restriction is not reported
			// during the call that opened the preview.
			InvokeAlternatives.InvokeAfterFrame(this, delegate
			{
				isOnDicePreview = true;
			});
		}
	}
}
