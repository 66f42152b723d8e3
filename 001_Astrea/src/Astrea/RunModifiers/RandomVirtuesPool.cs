/*
 * Builds a seven-slot rune set from a per-character pool plus a shared "Any" pool.
 * GetRandomVirtues chooses which slots get a rune, draws candidates for each filled slot and
 * enforces repeat limits, and SetupVirtues pushes the result into PlayerCurrentRunes. Both that
 * method and GetRandomVirtue get their candidates from GetPossibleDailyRunVirtuesPoolSlotIndexes,
 * which drops any rune whose battle action an active run modifier mutes. Active modifiers come
 * from the daily run when one is running and from the customization panel otherwise.
 */
using System.Collections.Generic;
using UnityEngine;
using NaughtyAttributes;
using DG.DemiLib;
using Astrea.BattleActions;

namespace Astrea.RunModifiers
{
    [CreateAssetMenu(fileName = "RandomVirtuesPool", menuName = "Data/RandomVirtuesPool", order = 0)]
    public class RandomVirtuesPool : CSVReaderAdvanced
    {
        [Header("Variables")]
        [SerializeField] private IntRange amountOfSlotsToAddVirtueRange;

        [Header("Assets")]
        [SerializeField] private PlayerCurrentRunes playerCurrentRunes;

        [Header("List")]
        [SerializeField] private RandomVirtuesPoolCharacter[] randomVirtuesPoolCharacter;
        public RandomVirtuesPoolCharacter[] RandomVirtuesPoolCharacter => randomVirtuesPoolCharacter;

        /// <summary>
        /// The Button attribute lets this run from the inspector; it overwrites the player's
        /// current runes with a fresh draw.
        /// </summary>
        [Button]
        public void SetupVirtues(List<RunModifier> dailyRunRunModifiers)
        {
            playerCurrentRunes.SetRunes(GetRandomVirtues(dailyRunRunModifiers));
        }

        public Rune[] GetRandomVirtues(List<RunModifier> dailyRunRunModifiers = null)
        {
            // Only the upper bound can be overridden, and min stays as serialized; if several
            // modifiers qualify, the max is still 2.
            int _amountOfSlotsToAddVirtueMaxValue = amountOfSlotsToAddVirtueRange.max;

            if (dailyRunRunModifiers != null)
            {
                for (int i = 0; i < dailyRunRunModifiers.Count; i++)
                {
                    if (dailyRunRunModifiers[i] is StartRunWithMultipleBlessingsRunModifier && (dailyRunRunModifiers[i] as StartRunWithMultipleBlessingsRunModifier).MaskSalesmanRunModifier)
                    {
                        _amountOfSlotsToAddVirtueMaxValue = 2;
                    }
                }
            }

            // The upper argument is max + 1, so with a range of 1 to 3 the call is
            // RandomIntWithSeed(1, 4).
            int _amountOfSlotsToAddVirtue = RandomUtilities.RandomIntWithSeed(amountOfSlotsToAddVirtueRange.min, _amountOfSlotsToAddVirtueMaxValue + 1);
            // The main slot is 5 or 6, and it is removed from the optional slots so it cannot be
            // picked a second time.
            int _mainSlotIndex = new int[] { 5, 6 }.PickRandom();
            List<int> _possibleSlots = new List<int>() { 1, 2, 3, 4, 5, 6 };

            _possibleSlots.Remove(_mainSlotIndex);

            // Example: main slot 6 leaves {1,2,3,4,5}; two optional picks could give {2,4}, and
            // adding 6 and 0 marks slots 0, 2, 4 and 6 to fill.
            List<int> _slotIndexesToFill = _possibleSlots.PickRandom(_amountOfSlotsToAddVirtue, true);
            _slotIndexesToFill.Add(_mainSlotIndex);

            // 0 is the pie hand.
            _slotIndexesToFill.Add(0);

            // Both pools are looked up once here and reused for every slot.
            RandomVirtuesPoolCharacter _randomVirtuesPoolCharacter = GetRandomVirtuesPoolCharacter(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName);
            RandomVirtuesPoolCharacter _randomVirtuesPoolAny = GetRandomVirtuesPoolCharacter("Any");
            List<BattleAction> _pickedBattleActions = new List<BattleAction>();

            // Slots are indexed 0 to 6, and any slot not filled gets an empty Rune that carries
            // its own index.
            Rune[] _result = new Rune[7];

            for (int i = 0; i < _result.Length; i++)
            {
                if (_slotIndexesToFill.Contains(i))
                {
                    List<RandomVirtuesRune> _possibleRunes = GetPossibleDailyRunVirtuesPoolSlotIndexes(_randomVirtuesPoolCharacter, _randomVirtuesPoolAny, i);

                    // Skips the slot when no candidate passes both repeat rules, which also keeps
                    // the retry loop below from spinning without end.
                    if (!_possibleRunes.Exists(randomVirtuesRune => !((randomVirtuesRune.CantRepeat && _pickedBattleActions.Contains(randomVirtuesRune.Rune.BattleAction)) || ContainsTwoOfTheSameBattleActions(_pickedBattleActions, randomVirtuesRune.Rune.BattleAction))))
                    {
                        // No rune in the pool can be accepted, so the slot gets an empty Rune.
                        _result[i] = new Rune("", 0, null, i, null);
                        continue;
                    }
                    RandomVirtuesRune _pickedRune = _possibleRunes.PickRandom(true);

                    // Redraws until a rune passes: a CantRepeat rune may not reuse an action
                    // already picked, and no action may be picked a third time.
                    while ((_pickedRune.CantRepeat && _pickedBattleActions.Contains(_pickedRune.Rune.BattleAction)) || ContainsTwoOfTheSameBattleActions(_pickedBattleActions, _pickedRune.Rune.BattleAction))
                    {
                        _pickedRune = _possibleRunes.PickRandom(true);
                    }

                    // Recording the action here is what the repeat checks read when later slots
                    // are filled.
                    _pickedBattleActions.Add(_pickedRune.Rune.BattleAction);

                    _result[i] = _pickedRune.Rune;
                }
                else
                {
                    _result[i] = new Rune("", 0, null, i, null);
                }
            }

            return _result;
        }

        /// <summary>
        /// Joins the character's and the shared pool's candidates for one slot, then removes any
        /// whose battle action is muted.
        /// </summary>
        private List<RandomVirtuesRune> GetPossibleDailyRunVirtuesPoolSlotIndexes(RandomVirtuesPoolCharacter randomVirtuesPoolCurrentCharacter, RandomVirtuesPoolCharacter randomVirtuesPoolAnyCharacter, int slotIndex)
        {
            List<RandomVirtuesRune> _result = new List<RandomVirtuesRune>();

            _result.AddRange(GetDailyRunVirtuesPoolSlotIndex(randomVirtuesPoolCurrentCharacter, slotIndex).RandomVirtuesRunes);
            _result.AddRange(GetDailyRunVirtuesPoolSlotIndex(randomVirtuesPoolAnyCharacter, slotIndex).RandomVirtuesRunes);

            List<Astrea.RunModifiers.RunModifier> _currentActiveRunModifiers = new List<Astrea.RunModifiers.RunModifier>();

            // Daily runs take their modifiers from DailyRunHandler, and other runs use those
            // active in the run customization panel.
            if (ReferenceSingleton<AssetsReference>.Instance.GameController.IsDailyRun)
            {
                _currentActiveRunModifiers = ReferenceSingleton<AssetsReference>.Instance.DailyRunHandler.DailyRunRunModifiers;
            }
            else
            {
                _currentActiveRunModifiers.AddRange(ModifiersPanel.Instance.GetRunCustomizationActiveRunModifiers());
            }

            for (int i = 0; i < _currentActiveRunModifiers.Count; i++)
            {
                RunModifier _activeRunModifier = _currentActiveRunModifiers[i];

                // A rune is removed if any active modifier lists its battle action in
                // VirtueActionsToMute.
                _result.RemoveAll(randomVirtuesRune => _activeRunModifier.VirtueActionsToMute.Contains(randomVirtuesRune.Rune.BattleAction));
            }

            return _result;
        }

        /// <summary>
        /// Draws one rune for a single slot without the repeat rules of GetRandomVirtues, and
        /// returns a new Rune named after its battle action with the requested slot index.
        /// </summary>
        public Rune GetRandomVirtue(int slotIndex)
        {
            RandomVirtuesPoolCharacter _randomVirtuesPoolCharacter = GetRandomVirtuesPoolCharacter(ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName);
            RandomVirtuesPoolCharacter _randomVirtuesPoolAny = GetRandomVirtuesPoolCharacter("Any");

            List<RandomVirtuesRune> _possibleRunes = GetPossibleDailyRunVirtuesPoolSlotIndexes(_randomVirtuesPoolCharacter, _randomVirtuesPoolAny, slotIndex);
            RandomVirtuesRune _result = _possibleRunes.PickRandom(true);

            return new Rune(_result.Rune.BattleAction.name, _result.Rune.ActionValue, _result.Rune.BattleAction, slotIndex, null);
        }

        /// <summary>
        /// Returns true only when the action already appears exactly twice. Example: for [A, A, B],
        /// checking A gives true and checking B gives false. GetRandomVirtues never adds a third
        /// copy, so exactly two there means the limit is reached.
        /// </summary>
        private bool ContainsTwoOfTheSameBattleActions(List<BattleAction> pickedBattleActions, BattleAction battleAction)
        {
            int _containedCount = 0;

            for (int i = 0; i < pickedBattleActions.Count; i++)
            {
                if (pickedBattleActions[i] == battleAction)
                {
                    _containedCount += 1;
                }
            }

            return _containedCount == 2;
        }

        /// <summary>
        /// Linear search for the entry whose SlotIndex matches, returning null when the character
        /// has none for that slot.
        /// </summary>
        private DailyRunVirtuesPoolSlotIndex GetDailyRunVirtuesPoolSlotIndex(RandomVirtuesPoolCharacter randomVirtuesPoolCharacter, int slotIndex)
        {
            for (int i = 0; i < randomVirtuesPoolCharacter.DailyRunVirtuesPoolSlotIndexes.Count; i++)
            {
                if (randomVirtuesPoolCharacter.DailyRunVirtuesPoolSlotIndexes[i].SlotIndex == slotIndex)
                {
                    return randomVirtuesPoolCharacter.DailyRunVirtuesPoolSlotIndexes[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Matches on CharacterName, with "Any" being the name looked up for the shared pool;
        /// returns null when no entry matches.
        /// </summary>
        private RandomVirtuesPoolCharacter GetRandomVirtuesPoolCharacter(string characterName)
        {
            for (int i = 0; i < randomVirtuesPoolCharacter.Length; i++)
            {
                if (randomVirtuesPoolCharacter[i].Character.CharacterName == characterName)
                {
                    return randomVirtuesPoolCharacter[i];
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Serialized pool for one character: the candidate runes grouped by slot index.
    /// </summary>
    [System.Serializable]
    public class RandomVirtuesPoolCharacter
    {
        public Character Character;

        public List<DailyRunVirtuesPoolSlotIndex> DailyRunVirtuesPoolSlotIndexes = new List<DailyRunVirtuesPoolSlotIndex>();
    }

    /// <summary>
    /// The candidate runes for one slot index.
    /// </summary>
    [System.Serializable]
    public class DailyRunVirtuesPoolSlotIndex
    {
        public int SlotIndex;

        public List<RandomVirtuesRune> RandomVirtuesRunes = new List<RandomVirtuesRune>();
    }

    /// <summary>
    /// A candidate rune plus whether its battle action may appear more than once among the picked
    /// runes.
    /// </summary>
    [System.Serializable]
    public class RandomVirtuesRune
    {
        public Rune Rune;

        public bool CantRepeat;

        public RandomVirtuesRune(Rune Rune, bool CantRepeat)
        {
            this.Rune = Rune;
            this.CantRepeat = CantRepeat;
        }
    }
}
