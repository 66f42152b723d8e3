/*
 * Holds the player's rune set for a battle and the per-battle bookkeeping of which rune indexes
 * are used, active or refreshed. ResetRunesToStartRunState picks the set from a run modifier, a
 * saved mod virtue set, a saved customization or the character defaults, and every path ends in
 * SetRunes. The query methods combine the three index lists with currentPlayerCorruption, which
 * RunesPanel writes, to report whether any rune is unused, must be used or is still playable. The
 * Fallen Star and Codex of Burdens flags gate the activation paths, and OnReset clears both flags
 * along with the index lists.
 */
namespace Astrea.BattleActions
{
    using System;
    using System.Collections.Generic;
    using Astrea.RunModifiers;
    using FMODUnity;
    using GalreNia.Events;
    using NaughtyAttributes;
    using UnityEngine;

    [CreateAssetMenu(fileName = "PlayerCurrentRunes", menuName = "Data/Battle/Runes/Player Current Runes")]
    public class PlayerCurrentRunes : ScriptableObject
    {
        [Header("Events")]
        [SerializeField] private VoidEvent OnUpdatePlayerCorruption = default;

        [Header("Omens")]
        [SerializeField] private CodexOfBurdensOmenData codexOfBurdensOmenData = default;

        [Header("SFX")]
        [SerializeField] private EventReference virtueActivatingDeactivatingSFX;

        [Header("Save System")]
        [SerializeField] private SaveSystem saveSystem;

        [Header("Battle Actions List")]
        [SerializeField] private BattleActionsList battleActionsList;

        [Header("Debug")]
        [SerializeField] private bool verbose = false;

        /// <summary>
        /// Written by RunesPanel on every corruption change; IsAnyActionUnused uses it as an upper
        /// bound on which rune indexes count.
        /// </summary>
        [NonSerialized] public float currentPlayerCorruption;

        // Runtime
        [NonSerialized] private Action codexOfBurdenAction;
        [NonSerialized] private bool playerHaveCodexOfBurden = false;
        [NonSerialized] private bool playerHaveFallenStar = false;
        /// <summary>
        /// SetRunes fills Runes and NonShuffledRunes with separately constructed runes, so they
        /// start with equal content but do not share entries with each other or with the source
        /// array.
        /// </summary>
        public Rune[] Runes = new Rune[0]; // Dynamic
        public Rune[] NonShuffledRunes = new Rune[0]; // Dynamic

        /// <summary>
        /// These lists hold indexes into Runes, and one index can sit in several lists at once;
        /// ResetUsedActiveAndRefreshedRunes and OnReset clear all three together.
        /// </summary>
        public List<int> usedRuneIndexes = new List<int>(); // Dynamic
        public List<int> activeRuneIndexes = new List<int>(); // Dynamic
        public List<int> refreshedRuneIndexes = new List<int>(); // Dynamic

        Character currentCharacter => ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter;
        public bool PlayerHaveFallenStar { get => playerHaveFallenStar; }

        public void SetPlayerHaveFallenStar(bool value)
        {
            playerHaveFallenStar = value;
        }

        /// <summary>
        /// Clears the per-battle state and both omen flags but leaves Runes as they are;
        /// OnResetToStartRunState is the call that reloads them.
        /// </summary>
        public void OnReset()
        {
            ResetUsedActiveAndRefreshedRunes();
            
            ResetCodexOfBurden();
            SetPlayerHaveFallenStar(false);
        }

        public void OnResetToStartRunState()
        {
            ResetRunesToStartRunState();
        }

        /// <summary>
        /// Checks sources in priority order: an active Virtueless modifier wins, then a saved mod
        /// virtue set for the current character; a missing save key, an unknown published id or an
        /// unknown set id each fall back to SetDefaultOrModifiedRunes.
        /// </summary>
        void ResetRunesToStartRunState()
        {
            if (ReferenceSingleton<RunModifiersManager>.Instance.VirtuelessRunModifier != null)
            {
                SetRunes(ReferenceSingleton<RunModifiersManager>.Instance.VirtuelessRunModifier.GetCurrentRunesToNoVirtue());
                return;
            }

            if (!saveSystem.HasModVirtuesSetBattleSaveKey(currentCharacter.CharacterName))
            {
                SetDefaultOrModifiedRunes();
                return;
            }

            SaveSystem.ModVirtuesSetSave modVirtuesSetSave = saveSystem.LoadModVirtuesSetBattle(currentCharacter.CharacterName);
            // List.Find returns null when no entry matches, which is what the null check below
            // relies on.
            CharacterRunes.ModVirtueInfo modVirtueInfo = currentCharacter.CharacterRunes.CustomRunesList.Find(a => a.PublishedId == modVirtuesSetSave.PublishedId);
            if (modVirtueInfo == null)
            {
                SetDefaultOrModifiedRunes();
                return;
            }

            CharacterRunes.VirtueSetInfo virtueSetInfo = modVirtueInfo.VirtuesSetInfosList.Find(a => a.SetId == modVirtuesSetSave.SetId);
            if (virtueSetInfo == null)
            {
                SetDefaultOrModifiedRunes();
                return;
            }

            SetRunes(virtueSetInfo.Runes);
        }

        /// <summary>
        /// Uses the saved customization when it exists and holds at least one entry; an absent key
        /// or an empty list both give the character's default runes.
        /// </summary>
        void SetDefaultOrModifiedRunes()
        {
            string characterName = ReferenceSingleton<AssetsReference>.Instance.PlayerRunData.CurrentCharacter.CharacterName;

            if (!saveSystem.HasVirtuesRunCustomizationBattleSaveKey(characterName))
            {
                SetRunesToCurrentCharacterRunes();
                return;
            }

            List<RuneActionFaceSave> runeActionFaceSaves = saveSystem.LoadVirtuesRunCustomizationBattle(characterName).RuneActionFaceSaves;
            if (runeActionFaceSaves.Count == 0)
            {
                SetRunesToCurrentCharacterRunes();
                return;
            }

            // Sized to the saved entry count, up to the seven rune slots, so every slot is filled
            // from the save.
            Rune[] runes = new Rune[Mathf.Min(runeActionFaceSaves.Count, 7)];
            for (int i = 0; i < runes.Length; i++)
            {
                RuneActionFaceSave runeActionFaceSave = runeActionFaceSaves[i];
                // A null action name gives a rune with no action, and the query methods skip such
                // runes; each rune's index is set to its position i.
                BattleAction battleAction = runeActionFaceSave.BattleActionName == null ? null : battleActionsList.GetBattleAction(runeActionFaceSave.BattleActionName);
                Rune rune = new Rune(runeActionFaceSave.FaceName, runeActionFaceSave.ActionValue, battleAction, i, null);
                runes[i] = rune;
            }

            SetRunes(runes);
        }

        public void SetRunesToCurrentCharacterRunes()
        {
            SetRunes(currentCharacter.CharacterRunes.DefaultRunes);
        }

        /// <summary>
        /// Both arrays are sized to the input, so an empty input leaves no runes; each copy keeps
        /// the source rune's own index rather than its position.
        /// </summary>
        public void SetRunes(Rune[] runesToSet)
        {
            Runes = new Rune[runesToSet.Length];
            NonShuffledRunes = new Rune[runesToSet.Length];
            for (int i = 0; i < runesToSet.Length; i++)
            {
                Rune rune = runesToSet[i];
                Runes[i] = new Rune(rune.FaceName, rune.ActionValue, rune.BattleAction, rune.index, null);
                NonShuffledRunes[i] = new Rune(rune.FaceName, rune.ActionValue, rune.BattleAction, rune.index, null);
            }
        }

        public void ResetUsedActiveAndRefreshedRunes()
        {
            usedRuneIndexes.Clear();
            activeRuneIndexes.Clear();
            refreshedRuneIndexes.Clear();
        }

        /// <summary>
        /// The flag and the callback are stored together; ActivateCodexOfBurdenOmen only invokes
        /// the callback while the flag is true.
        /// </summary>
        public void SetCodexOfBurdenOmenAction(bool value, Action codexOfBurdenAction)
        {
            this.codexOfBurdenAction = codexOfBurdenAction;
            playerHaveCodexOfBurden = value;
        }

        void ResetCodexOfBurden()
        {
            codexOfBurdenAction = null;
            playerHaveCodexOfBurden = false;
        }

        public Rune[] GetCurrentCharacterRunes()
        {
            return currentCharacter.CharacterRunes.DefaultRunes;
        }

        /// <summary>
        /// Walks runes in order, skips those without an action and stops once the index passes
        /// corruption minus one, so with corruption 3 only indexes 0 to 2 count. Example:
        /// corruption 3, used {0, 2}, rune 1 has an action, so it returns true. With corruption 0
        /// the first rune that has an action already ends the loop, so the result is false.
        /// </summary>
        [Button]
        public bool IsAnyActionUnused()
        {
            for (int i = 0; i < Runes.Length; i++)
            {
                if (Runes[i].BattleAction == null)
                    continue;

                if (i > (currentPlayerCorruption - 1))
                    break;

                if (!usedRuneIndexes.Contains(i))
                {
                    DebugExtensions.DebugLogIfVerbose("Player Corruption Action has at least 1 unused action\n"
                    + Runes[i].BattleAction.name + " " + Runes[i].ActionValue, verbose);
                    return true;
                }

            }

            DebugExtensions.DebugLogIfVerbose("All player corruption action used", verbose);
            return false;
        }

        /// <summary>
        /// True when some rune that is active, not yet used and has an action reports a mandatory
        /// interaction in its action data.
        /// </summary>
        [Button]
        public bool IsAnyMustUseAction()
        {
            for (int i = 0; i < Runes.Length; i++)
            {
                if (Runes[i].BattleAction == null)
                    continue;

                if (activeRuneIndexes.Contains(i) && !usedRuneIndexes.Contains(i))
                {
                    if (CheckIfRuneContainsInteractions(Runes[i]))
                    {
                        DebugExtensions.DebugLogIfVerbose("RUNES: activeRuneIndexes.Contains(i): " + activeRuneIndexes.Contains(i) + ", !usedRuneIndexes.Contains(i): " + !usedRuneIndexes.Contains(i), verbose);
                        DebugExtensions.DebugLogIfVerbose("RUNES: Rune has at least 1 must use action with name " + Runes[i].BattleAction.name + " and index " + i, verbose);
                        return true;
                    }
                }
            }

            DebugExtensions.DebugLogIfVerbose("RUNES: Rune has no must use action", verbose);
            return false;
        }

        /// <summary>
        /// Counterpart of IsAnyMustUseAction: an active, unused rune without a mandatory
        /// interaction counts only if its action passes CheckConditionToBeCasted for the player.
        /// </summary>
        public bool IsAnyPlayableNonMustUseActions()
        {
            for (int i = 0; i < Runes.Length; i++)
            {
                if (Runes[i].BattleAction == null)
                    continue;

                if (activeRuneIndexes.Contains(i) && !usedRuneIndexes.Contains(i))
                {
                    if (!CheckIfRuneContainsInteractions(Runes[i]))
                    {
                        if (Runes[i].BattleAction.CheckConditionToBeCasted(false, DiceOwnerEnum.PLAYER))
                        {
                            DebugExtensions.DebugLogIfVerbose("RUNES: Rune has at least 1 Playable Non Must Use action with name " + Runes[i].BattleAction.name + " and index " + i, verbose);
                            return true;
                        }
                    }
                }
            }

            DebugExtensions.DebugLogIfVerbose("RUNES: Rune has no Playable Non Must Use action", verbose);
            return false;
        }

        bool CheckIfRuneContainsInteractions(Rune rune)
        {
            return rune.BattleAction.BaseBattleActionData.HasMandatoryBattleActionInteractionEnum();
        }

        /// <summary>
        /// Rebuilds the used and active lists from scratch: every index goes to used, except
        /// refreshed indexes, which become active when Fallen Star is absent. The refreshed list
        /// itself is left unchanged.
        /// </summary>
        public void DisableAllRunes()
        {
            usedRuneIndexes.Clear();
            activeRuneIndexes.Clear();
            for (int i = 0; i < Runes.Length; i++)
            {
                //if player doesn't have fallen star and the index is in refreshed runes, add to active runes
                if (!playerHaveFallenStar && refreshedRuneIndexes.Contains(i))
                {
                    activeRuneIndexes.Add(i);
                    continue;
                }

                //otherwise add to used runes
                usedRuneIndexes.Add(i);
            }

            // Raising the event lets listeners redraw the runes from the lists that were just
            // rebuilt.
            OnUpdatePlayerCorruption.Raise();
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(virtueActivatingDeactivatingSFX);
        }

        /// <summary>
        /// Clearing used indexes makes every rune usable again after the aura is gone; Fallen Star
        /// blocks this entirely.
        /// </summary>
        public void SilencingAuraRemovedActivateRunes()
        {
            if (playerHaveFallenStar)
                return;

            usedRuneIndexes.Clear();

            OnUpdatePlayerCorruption.Raise();
            ReferenceSingleton<SFXHandler>.Instance.PlaySFX(virtueActivatingDeactivatingSFX);
        }

        /// <summary>
        /// Runs the stored callback only while the omen is held and its data is not yet marked
        /// used; Fallen Star blocks it first.
        /// </summary>
        public void ActivateCodexOfBurdenOmen()
        {
            if (playerHaveFallenStar)
                return;

            if (playerHaveCodexOfBurden && !codexOfBurdensOmenData.AlreadyUsed)
            {
                codexOfBurdenAction.Invoke();
            }
        }

        /// <summary>
        /// True only when the omen is held and already used, which is the opposite of the data
        /// condition ActivateCodexOfBurdenOmen needs; RunesPanel uses this result to stop
        /// multiple-use refreshes.
        /// </summary>
        public bool CheckCodexOfBurdenOmen()
        {
            return playerHaveCodexOfBurden && codexOfBurdensOmenData.AlreadyUsed;
        }
    }

    [Serializable]
    public class RuneSaves
    {
        public List<RuneActionFaceSave> RuneActionFaceSaves = new List<RuneActionFaceSave>();
    }

    /// <summary>
    /// One saved rune face; BattleActionName is looked up in battleActionsList on load, and null
    /// means the rune has no action.
    /// </summary>
    [Serializable]
    public class RuneActionFaceSave
    {
        public string FaceName;
        public string BattleActionName;
        public int ActionValue;

        public RuneActionFaceSave(string FaceName, string BattleActionName, int ActionValue)
        {
            this.FaceName = FaceName;
            this.BattleActionName = BattleActionName;
            this.ActionValue = ActionValue;
        }
    }
}
