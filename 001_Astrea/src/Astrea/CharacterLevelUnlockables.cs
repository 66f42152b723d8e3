/*
 * Serializable data for what each character level grants, read by CharacterProgression, plus a
 * wrapper holding per-pick chest strings.
 */
using System;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea
{
    [Serializable]
    public class CharacterLevelUnlockables
    {
        public bool startingBlessingAndDice = false;
        public bool unlockCharacter = false;
        [AllowNesting, ShowIf(nameof(unlockCharacter))] public Character character = null;
        public bool showDieFaceBeforeOmen = false;
        public OmenData[] omenDatas;
        public DiceFace[] diceFaces;
        /// <summary>
        /// Positions in this entry's diceFaces that GetLockedDiceFaces never reports as locked.
        /// </summary>
        public int[] diceFacesToIgnoreLock;
        public string[] diceNames;
    }

    [Serializable]
    public class FirstChestPicksString
    {
        public string[] firstChestPickStrings;
    }
}
