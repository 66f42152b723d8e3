/*
 * Supplies the virtue-rune hooks for the generic sets panel. Sets come from each character's
 * CustomRunesList. The default set comes from a saved run customization if one exists, otherwise
 * from the character's DefaultRunes. The chosen set is stored as a set id plus a published id, in
 * a record keyed by character name. VerifySaveSystem reads that per-character record,
 * SaveSetSelection writes it and DeleteSetSelection removes it. Populating first resets the run's
 * hearts to the character's starting value.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Astrea
{
    public class ChooseVirtuesSetsPanel : ChooseSetsPanel<BattleActions.Rune, CharacterRunes.ModVirtueInfo, CharacterRunes.VirtueSetInfo>
    {
        #region Fields
        [Header("Battle Actions List")]
        [SerializeField]
        private BattleActions.BattleActionsList battleActionsList;
        #endregion

        #region Methods
        protected override void BeforePopulate(Character currentCharacter)
        {
            // Current and max hearts both start at StartingHearts, so a character with 3 starting
            // hearts begins at 3 of 3.
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerHearts = currentCharacter.StartingHearts;
            ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentPlayerMaxHearts = currentCharacter.StartingHearts;
        }

        protected override List<BattleActions.Rune> GetItemsList(CharacterRunes.VirtueSetInfo setInfo)
        {
            return setInfo.Runes.ToList();
        }

        protected override string GetSetId(CharacterRunes.VirtueSetInfo setInfo)
        {
            return setInfo.SetId;
        }

        protected override List<CharacterRunes.VirtueSetInfo> GetSetInfoList(CharacterRunes.ModVirtueInfo modInfos)
        {
            return modInfos.VirtuesSetInfosList;
        }

        protected override string GetPublishedId(CharacterRunes.ModVirtueInfo modInfos)
        {
            return modInfos.PublishedId;
        }

        protected override List<CharacterRunes.ModVirtueInfo> GetCustomItems(Character currentCharacter)
        {
            return currentCharacter.CharacterRunes.CustomRunesList;
        }

        protected override List<BattleActions.Rune> GetDefaultItems(Character currentCharacter)
        {
            // A saved customization takes priority over DefaultRunes. Each saved face becomes a
            // Rune whose index is its position i in the saved list, so the saved order is kept.
            if (saveSystem.HasVirtuesRunCustomizationSaveKey(currentCharacter.CharacterName))
            {
                List<BattleActions.Rune> runesList = new List<BattleActions.Rune>();
                List<BattleActions.RuneActionFaceSave> runeActionFaceSavesList = saveSystem.LoadVirtuesRunCustomization(currentCharacter.CharacterName).RuneActionFaceSaves;

                for (int i = 0; i < runeActionFaceSavesList.Count; i++)
                {
                    BattleActions.RuneActionFaceSave save = runeActionFaceSavesList[i];

                    // A null BattleActionName gives a rune with no battle action and skips the
                    // lookup. Any other name is resolved through
                    // battleActionsList.GetBattleAction.
                    BattleActions.Rune rune = new BattleActions.Rune(save.FaceName, save.ActionValue,
                        runeActionFaceSavesList[i].BattleActionName == null ? null : battleActionsList.GetBattleAction(runeActionFaceSavesList[i].BattleActionName), i);
                    runesList.Add(rune);
                }

                return runesList;
            }

            // ToList copies the array into a new list, so callers can change the returned list
            // without changing the DefaultRunes array itself.
            return currentCharacter.CharacterRunes.DefaultRunes.ToList();
        }

        protected override bool VerifySaveSystem(Character currentCharacter, out string setIdSelected, out string publishedIdSelected)
        {
            // Out parameters must be assigned on every path, so both start empty and stay empty
            // whenever false is returned.
            setIdSelected = "";
            publishedIdSelected = "";

            if (saveSystem.HasModVirtuesSetSelectionSaveKey(currentCharacter.CharacterName))
            {
                SaveSystem.ModVirtuesSetSave modVirtuesSetSave = saveSystem.LoadModVirtuesSetSelection(currentCharacter.CharacterName);
                setIdSelected = modVirtuesSetSave.SetId;
                publishedIdSelected = modVirtuesSetSave.PublishedId;

                return true;
            }

            return false;
        }

        protected override void SaveSetSelection(IHorizontalSet<BattleActions.Rune> currentHorizontalSetSelected)
        {
            SaveSystem.ModVirtuesSetSave modVirtuesSetSave = new SaveSystem.ModVirtuesSetSave();
            // Both ids are read from the CurrentHorizontalSetSelected property. The record is
            // keyed by the current run character's name.
            modVirtuesSetSave.PublishedId = CurrentHorizontalSetSelected.GetPublishedId();
            modVirtuesSetSave.SetId = CurrentHorizontalSetSelected.GetSetId();
            saveSystem.SaveModVirtuesSetSelection(modVirtuesSetSave, ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName);
        }

        protected override void DeleteSetSelection()
        {
            // Removes the per-character record that VerifySaveSystem checks, so the next check for
            // this character returns false.
            saveSystem.DeleteModVirtuesSetSelectionSaveKey(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName);
        }
        #endregion
    }
}
