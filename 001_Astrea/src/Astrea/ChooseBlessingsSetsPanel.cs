/*
 * Adapts the generic ChooseSetsPanel to blessings by mapping its item, mod-info and set types onto
 * CharacterOmens data. That data is each set's Omens and SetId, each holder's PublishedId and set
 * list, and a character's CustomOmenList and DefaultOmens. The chosen set is persisted through
 * saveSystem, keyed by character name, as a pair of set id and published id.
 */
using System.Collections.Generic;

namespace Astrea
{
    public class ChooseBlessingsSetsPanel: ChooseSetsPanel<OmenData, CharacterOmens.ModBlessingsSetInfo, CharacterOmens.BlessingsSetInfo>
    {
        protected override List<OmenData> GetItemsList(CharacterOmens.BlessingsSetInfo setInfo)
        {
            return setInfo.Omens;
        }

        protected override string GetSetId(CharacterOmens.BlessingsSetInfo setInfo)
        {
            return setInfo.SetId;
        }

        protected override List<CharacterOmens.BlessingsSetInfo> GetSetInfoList(CharacterOmens.ModBlessingsSetInfo modInfos)
        {
            return modInfos.BlessingsSetInfosList;
        }

        protected override string GetPublishedId(CharacterOmens.ModBlessingsSetInfo modInfos)
        {
            return modInfos.PublishedId;
        }

        protected override List<CharacterOmens.ModBlessingsSetInfo> GetCustomItems(Character currentCharacter)
        {
            return currentCharacter.CharacterOmens.CustomOmenList;
        }

        protected override List<OmenData> GetDefaultItems(Character currentCharacter)
        {
            return currentCharacter.CharacterOmens.DefaultOmens;
        }

        /// <summary>
        /// Both outputs are set to empty strings first, so callers get non-null values even without
        /// a save. Returns true only when a saved selection exists for this character's name.
        /// </summary>
        protected override bool VerifySaveSystem(Character currentCharacter, out string setIdSelected, out string publishedIdSelected)
        {
            setIdSelected = "";
            publishedIdSelected = "";

            if (saveSystem.HasModBlessingsSetSelectionSaveKey(currentCharacter.CharacterName))
            {
                SaveSystem.ModBlessingsSetSave blessingsSetSave =
                    saveSystem.LoadModBlessingsSetSelection(currentCharacter.CharacterName);
                setIdSelected = blessingsSetSave.SetId;
                publishedIdSelected = blessingsSetSave.PublishedId;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the ids from the CurrentHorizontalSetSelected property rather than from the
        /// parameter. The save is keyed by the run's current character name, not by a character
        /// passed in.
        /// </summary>
        protected override void SaveSetSelection(IHorizontalSet<OmenData> currentHorizontalSetSelected)
        {
            SaveSystem.ModBlessingsSetSave blessingsSetSave = new SaveSystem.ModBlessingsSetSave();
            blessingsSetSave.PublishedId = CurrentHorizontalSetSelected.GetPublishedId();
            blessingsSetSave.SetId = CurrentHorizontalSetSelected.GetSetId();
            saveSystem.SaveModBlessingsSetSelection(blessingsSetSave, ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName);
        }

        /// <summary>
        /// Removes the saved selection for the run's current character, keyed by name just as
        /// SaveSetSelection writes it.
        /// </summary>
        protected override void DeleteSetSelection()
        {
            saveSystem.DeleteModBlessingsSetSelectionSaveKey(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName);
        }
    }
}
