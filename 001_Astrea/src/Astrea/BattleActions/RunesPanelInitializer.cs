/*
 * Builds and keeps the row of RuneInstances for the player's runes. runes, runeInstances and
 * PlayerCurrentRunes.NonShuffledRunes stay aligned by slot index, with a null instance wherever a
 * rune has no battle action. Initialize must run first, and it fills runeInstances by appending,
 * so the list taken from runesPanel should start empty, as StorageRuneInstances leaves it. Changes
 * go through SetRune, which by default mirrors into NonShuffledRunes, and then
 * ReplaceActionSlotAction, which pools, spawns or reinitializes the slot's instance.
 */
using Astrea.AssetsReferences;
using Astrea.References;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Astrea.BattleActions
{

    public class RunesPanelInitializer : MonoBehaviour
    {
        [Header("Virtues Using")]
        [SerializeField] private bool virtuesMoreThanOneUsePerTurn = false;
        [Header("Runes Positioning")]
        [SerializeField] private Transform[] runePositions = null;
        [Header("Components")]
        [SerializeField] private GameObject runeInstancePrefab = null;
        [SerializeField] private Transform runesHolder = null;
        [SerializeField] private Image playerAvatar = null;
        [SerializeField] private RunesPanel runesPanel = null;
        [Header("Assets")]
        [SerializeField] private PlayerCurrentRunes playerCurrentRunes = null;
        [SerializeField] private List<RuneInstance> runeInstances = new List<RuneInstance>();
        [SerializeField] private Rune[] runes = null;

        public PlayerCurrentRunes PlayerCurrentRunes { get => playerCurrentRunes; }
        public List<RuneInstance> RuneInstances { get => runeInstances; }
        public Rune[] Runes { get => runes; }


        public void Initialize(Rune[] newRunes = null)
        {
            if (newRunes == null)
            {
                playerCurrentRunes.OnReset();
                runes = playerCurrentRunes.Runes;
            }
            else
            {
                runes = newRunes;
            }

            // runeInstances is taken from runesPanel before population, so the new instances are
            // added to that list.
            runeInstances = runesPanel.runeInstances;

            InitializePlayerAvatar();
            runesPanel.Initialize();
            PopulateRuneInstances();
        }

        public void InitializePlayerAvatar()
        {
            if (ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.AvatarSprite != null)
                playerAvatar.sprite = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.AvatarSprite;
        }

        public void PopulateRuneInstances()
        {
            // Each rune's index is rewritten to its array position. A rune without a battle action
            // gets a null placeholder, so [A, empty, B] yields [instance A, null, instance B].
            for (int i = 0; i < runes.Length; i++)
            {
                runes[i].index = i;

                if (runes[i].BattleAction != null)
                {
                    SpawnActionSlot(i, false);
                }
                else
                {
                    runeInstances.Add(null);
                }
            }
        }


        /// <summary>
        /// Spawns a pooled instance at runePositions[i] with z zeroed, and slot 0 is initialized as
        /// the no-condition rune. With replaceNullWithNewRuneInstance, the slot must already exist
        /// in runeInstances. Otherwise the instance is appended, which keeps indexes aligned only
        /// when slots are filled in order.
        /// </summary>
        private void SpawnActionSlot(int i, bool replaceNullWithNewRuneInstance)
        {
            GameObject runeObj = ReferenceSingleton<PoolHandler>.Instance.GetObject(runeInstancePrefab.name, runesHolder);
            runeObj.transform.position = runePositions[i].position.ZeroZ();
            RuneInstance instance = runeObj.GetComponent<RuneInstance>();
            instance.Initialize(runes[i], runesPanel, i == 0);

            if (replaceNullWithNewRuneInstance)
                runeInstances[i] = instance;
            else
                runeInstances.Add(instance);
        }


        public void InitializeBattle()
        {
            playerCurrentRunes.ResetUsedActiveAndRefreshedRunes();
        }


        /// <summary>
        /// Null placeholders are skipped, then the list is emptied so a later Initialize can append
        /// from slot 0.
        /// </summary>
        public void StorageRuneInstances()
        {
            for (int i = 0; i < runeInstances.Count; i++)
            {
                if (runeInstances[i] != null)
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(runeInstances[i].gameObject);
            }
            runeInstances.Clear();
        }

        public void OnToggleMultipleUseRune(bool value)
        {
            virtuesMoreThanOneUsePerTurn = value;
        }

        /// <summary>
        /// Requires runeInstances to already hold an entry at newRuneIndex, such as a null
        /// placeholder.
        /// </summary>
        public void AddNewRune(BattleAction battleAction, int actionValue, int newRuneIndex)
        {
            SetRune(battleAction, actionValue, newRuneIndex);
            SpawnActionSlot(newRuneIndex, true);
        }
        /// <summary>
        /// With dontModifyNonShuffledRunes the change isn't mirrored. A later ShuffleVirtues or
        /// ResetRunesToNonShuffledRunes then brings back the previous action and value.
        /// </summary>
        public void ReplaceRuneWithNewRune(BattleAction battleAction, int actionValue, int replaceRuneIndex, bool dontModifyNonShuffledRunes = false)
        {
            SetRune(battleAction, actionValue, replaceRuneIndex, dontModifyNonShuffledRunes);
            ReplaceActionSlotAction(replaceRuneIndex);
        }

        private void SetRune(BattleAction battleAction, int actionValue, int index, bool dontModifyNonShuffledRunes = false)
        {
            runes[index].BattleAction = battleAction;
            runes[index].ActionValue = actionValue;
            runes[index].index = index;
            if (!dontModifyNonShuffledRunes)
                SetRuneNonShuffledRunes(battleAction, actionValue, index);
        }
        public void SetRuneNonShuffledRunes(BattleAction battleAction, int actionValue, int index)
        {
            playerCurrentRunes.NonShuffledRunes[index].BattleAction = battleAction;
            playerCurrentRunes.NonShuffledRunes[index].ActionValue = actionValue;
            playerCurrentRunes.NonShuffledRunes[index].index = index;
        }

        /// <summary>
        /// Three cases. A rune with no battle action has its instance pooled, its slot nulled and
        /// its sprite disabled. A rune with an action but a null slot gets a new instance.
        /// Otherwise the existing instance is reinitialized and recomputes its slide positions
        /// three frames later.
        /// </summary>
        private void ReplaceActionSlotAction(int i)
        {
            RuneInstance instance = runeInstances[i];
            if (runes[i].BattleAction == null)
            {
                if (instance != null)
                {
                    ReferenceSingleton<PoolHandler>.Instance.StoreObject(instance.gameObject);
                    runeInstances[i] = null;
                }
                runesPanel.DisableRuneSlotSprite(i);
                return;
            }
            else if (instance == null)
            {
                SpawnActionSlot(i, true);
                return;
            }

            instance.Initialize(runes[i], runesPanel, i == 0);
        }

        /// <summary>
        /// Writes the rune's action and value back at its index, also into NonShuffledRunes, then
        /// refreshes every slot. The corruption update waits four frames, one more than
        /// RuneInstance.Initialize's three-frame position setup.
        /// </summary>
        public void GoBackToOldRune(Rune rune)
        {
            SetRune(rune.BattleAction, rune.ActionValue, rune.index);

            for (int i = 0; i < runes.Length; i++)
            {
                runes[i].index = i;
                ReplaceActionSlotAction(i);
            }

            InvokeAlternatives.InvokeAfterMultipleFrames(this, 4, () =>
            {
                runesPanel.OnUpdatePlayerCorruption();
            });
        }


        /// <summary>
        /// Shuffling starts from the non-shuffled order each time, so repeated shuffles don't
        /// compound. Afterwards each rune is reindexed to its new position; for example, [A, B, C]
        /// becoming [C, A, B] puts C at index 0, so C's slot gets the no-condition lift.
        /// </summary>
        public void ShuffleVirtues()
        {
            ResetRunesToNonShuffledRunes();
            runes.Shuffle();
            for (int i = 0; i < runes.Length; i++)
            {
                runes[i].index = i;
                ReplaceActionSlotAction(i);
            }

            InvokeAlternatives.InvokeAfterMultipleFrames(this, 4, () =>
            {
                runesPanel.OnUpdatePlayerCorruption();
            });
        }


        /// <summary>
        /// Copies action, value and index field by field rather than the Rune objects, so runes and
        /// NonShuffledRunes stay separate objects. NonShuffledRunes must hold at least runes.Length
        /// entries.
        /// </summary>
        public void ResetRunesToNonShuffledRunes()
        {
            for (int i = 0; i < runes.Length; i++)
            {
                runes[i].BattleAction = playerCurrentRunes.NonShuffledRunes[i].BattleAction;
                runes[i].ActionValue = playerCurrentRunes.NonShuffledRunes[i].ActionValue;
                runes[i].index = playerCurrentRunes.NonShuffledRunes[i].index;
            }
        }
    }
}
