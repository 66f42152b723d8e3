/*
 * Connects the generic ChooseSetsPanel base to sentinel data. The base's abstract hooks are mapped
 * onto the character's default and custom companion lists, on each set's sentinels and ids, and on
 * saving the chosen set under the current character's name. A preview flag is reported as an extra
 * update restriction while a companion preview opened from this panel is showing. That flag is set
 * through a deferred call when a preview opens. It is cleared when the preview closes or when
 * input switches to the mouse.
 */
using System.Collections.Generic;
using GalreNia.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Astrea
{
	public class ChooseSentinelsSetsPanel : ChooseSetsPanel<CompanionData, CharacterCompanions.ModSentinelsSetsInfo, CharacterCompanions.SentinelSetInfo>
	{
		[Header("Assets")]
		[SerializeField]
		private CompanionPreviewSentinelsSetsMod companionPreviewSentinelsSetsMod;

		[Header("Events")]
		[SerializeField]
		private VoidEvent OnResetClickEvent;

		/// <summary>
		/// True while a sentinel preview from this panel is open. It is set by
		/// OnShowSentinelsPreviewSentinelsSetsMod and cleared by the hide handler and by
		/// OnInputChangedToMouseToggleObjects.
		/// </summary>
		private bool isOnSentinelPreview;

		/// <summary>
		/// Stores the selected set's published id and set id under the run's current character
		/// name, the same key VerifySaveSystem later reads for that character.
		/// </summary>
		protected override void SaveSetSelection(IHorizontalSet<CompanionData> currentHorizontalSetSelected)
		{
			SaveSystem.ModSentinelsSetSave modSentinelsSetSave = default(SaveSystem.ModSentinelsSetSave);
			modSentinelsSetSave.PublishedId = CurrentHorizontalSetSelected.GetPublishedId();
			modSentinelsSetSave.SetId = CurrentHorizontalSetSelected.GetSetId();
			saveSystem.SaveModSentinelsSetSelection(modSentinelsSetSave, ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName);
		}

		protected override void DeleteSetSelection()
		{
			saveSystem.DeleteModSentinelsSetSelectionSaveKey(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName);
		}

		protected override List<CompanionData> GetItemsList(CharacterCompanions.SentinelSetInfo setInfo)
		{
			return setInfo.Sentinels;
		}

		protected override string GetSetId(CharacterCompanions.SentinelSetInfo setInfo)
		{
			return setInfo.SetId;
		}

		protected override List<CharacterCompanions.SentinelSetInfo> GetSetInfoList(CharacterCompanions.ModSentinelsSetsInfo modInfos)
		{
			return modInfos.SentinelSetInfosList;
		}

		protected override string GetPublishedId(CharacterCompanions.ModSentinelsSetsInfo modInfos)
		{
			return modInfos.PublishedId;
		}

		protected override List<CharacterCompanions.ModSentinelsSetsInfo> GetCustomItems(Character currentCharacter)
		{
			return currentCharacter.CharacterCompanions.CustomCompanionsList;
		}

		protected override List<CompanionData> GetDefaultItems(Character currentCharacter)
		{
			return currentCharacter.CharacterCompanions.DefaultCompanions;
		}

		/// <summary>
		/// Both outputs start as empty strings and stay empty, with a false result, when no
		/// selection has been saved for this character name.
		/// </summary>
		protected override bool VerifySaveSystem(Character currentCharacter, out string setIdSelected, out string publishedIdSelected)
		{
			setIdSelected = "";
			publishedIdSelected = "";
			if (saveSystem.HasModSentinelsSetSelectionSaveKey(currentCharacter.CharacterName))
			{
				SaveSystem.ModSentinelsSetSave modSentinelsSetSave = saveSystem.LoadModSentinelsSetSelection(currentCharacter.CharacterName);
				setIdSelected = modSentinelsSetSave.SetId;
				publishedIdSelected = modSentinelsSetSave.PublishedId;
				return true;
			}
			return false;
		}

		protected override bool HasOtherUpdateRestriction()
		{
			return isOnSentinelPreview;
		}

		public override void OnInputChangedToMouseToggleObjects(bool value)
		{
			// Does nothing unless the choose panel is showing. Otherwise it closes the preview and
			// raises the reset event before the base switches objects for mouse input.
			if (!isOnChoosePanel)
			{
				return;
			}
			isOnSentinelPreview = false;
			OnResetClickEvent.Raise();
			companionPreviewSentinelsSetsMod.OnHideCompanionPreview();
			base.OnInputChangedToMouseToggleObjects(value);
		}

		public void OnHideSentinelsPreviewSentinelsSetsMod()
		{
			if (!isOnSentinelPreview)
			{
				return;
			}
			isOnSentinelPreview = false;
			OnResetClickEvent.Raise();
			// With a joystick, a negative navigation index is raised to 0 before horizontalSetList
			// is indexed, and hover is then restored on that set's current item.
			if (inputManager.IsJoystickBeingUsed)
			{
				if (indexCurrentSetNavigation < 0)
				{
					indexCurrentSetNavigation = 0;
				}
				horizontalSetList[indexCurrentSetNavigation].MouseOverCurrentZoomable();
			}
		}

		public void OnShowSentinelsPreviewSentinelsSetsMod(RuntimeCompanion runtimeCompanion)
		{
			// The flag is set through InvokeAlternatives.InvokeAfterFrame rather than at once, so
			// HasOtherUpdateRestriction does not report the preview during this call itself.
			InvokeAlternatives.InvokeAfterFrame(this, delegate
			{
				isOnSentinelPreview = true;
			});
		}
	}
}
