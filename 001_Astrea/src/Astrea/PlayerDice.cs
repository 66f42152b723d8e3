/*
 * A dice asset for the player, made from the asset menu, that adds an owning Character, a
 * reward-exclusion flag, a tutorial flag and compendium state to Dice. GetChapterAppearanceText
 * passes ChapterMute to LocalizationManager.
 */
using UnityEngine;
using NaughtyAttributes;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;
using PlayerDeckManagement;

namespace Astrea
{
    [CreateAssetMenu(fileName = "Player Dice", menuName = "Data/Battle/Dice System/Player Dice")]
    public class PlayerDice : Dice
    {
        [Header("Player Dice Data")]
        public Character Character;

        public bool CantBePickedAsReward;

        [SerializeField]
        private CompendiumItemState compendiumItemState;

        public bool Tutorial;

        /// <summary>
        /// These three flags are runtime-only: they are not saved into the asset but are shown in
        /// the inspector. DiceJustPlayed is set by the discard handler.
        /// </summary>
        [NonSerialized, ShowNonSerializedField] public bool DiceJustPlayed;
        [NonSerialized, ShowNonSerializedField] public bool Magnetized;
        [NonSerialized, ShowNonSerializedField] public bool MuteForMod;
        public List<int> ChapterMute = new List<int>();

        public string GetChapterAppearanceText()
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetChapterAppearanceText(ChapterMute);
        }

        public CompendiumItemState CompendiumItemState => compendiumItemState;

        public void SetCompendiumItemState(CompendiumItemState compendiumItemState)
        {
            this.compendiumItemState = compendiumItemState;
        }
    }
}
