/*
 * Changes the battle's runes panel when the omen is gained and undoes the change when it is lost.
 * Initialize works on the non-shuffled layout and acts by newRuneType: it adds a rune to an empty
 * slot (optionally clearing a specific rune first), replaces a specific rune, replaces the
 * outermost filled rune, or replaces every filled rune. It saves copies of what it overwrote in
 * oldRune, oldRuneLoseRune or oldRunes, and OmenRemoved hands those copies back to the panel.
 * Another OnNewRuneOmenData can be chained through secondVirtueChange; it is applied after this
 * one and undone before it, and its text is appended to the description.
 */
using UnityEngine;
using UnityEngine.Events;
using NaughtyAttributes;
using Astrea.BattleActions;
using UnityEngine.Localization;
using UnityEngine.Localization.SmartFormat;
using GalreNia;
using GalreNia.Variables;

namespace Astrea
{
    [CreateAssetMenu(fileName = "OnNewRuneOmenData", menuName = "Data/Battle/Omens System/Omen Data/Any/OnNewRune Omen Data")]
    public class OnNewRuneOmenData : OmenData
    {
        /// <summary>
        /// Localization keys of the description templates, one per kind of rune change.
        /// </summary>
        const string replaceSpecificVirtueID = "ReplaceSpecificVirtue";
        const string replaceAllVirtuesID = "ReplaceAllVirtues";
        const string receiveVirtueID = "ReceiveVirtue";
        const string loseSpecificVirtueID = "LoseSpecificVirtue";
        const string replaceVirtueID = "ReplaceVirtue";

        /// <summary>
        /// Keys for the slot label: Rightmost when mostRight is set, Leftmost otherwise.
        /// </summary>
        const string leftmostID = "Leftmost";
        const string rightmostID = "Rightmost";

        [Header("On New Rune Omen")]
        [SerializeField]
        protected GameObjectReference runesPanelGameObjectReference;

        [SerializeField]
        NewRuneType newRuneType;

        /// <summary>
        /// Sets the scan direction of the three index searches: false scans from the last index
        /// down and returns the highest match, true scans up from 0 and returns the lowest. Hidden
        /// for ReplaceAllRunes, which touches every slot.
        /// </summary>
        [SerializeField, HideIf(nameof(ReplaceAllRunes))]
        bool mostRight;

        /// <summary>
        /// With AddRune, first empties a slot holding specificRuneBattleAction, then adds the new
        /// rune.
        /// </summary>
        [SerializeField, ShowIf(nameof(AddRune))]
        bool loseRune;

        /// <summary>
        /// The rune to find for ReplaceSpecificRune, or for the lose-rune step of AddRune.
        /// </summary>
        [SerializeField, ShowIf(nameof(replaceSpecificRuneOrAddRuneAndLoseRune))]
        BattleAction specificRuneBattleAction;

        /// <summary>
        /// When set, a match must also have an ActionValue equal to specificRuneActionValue.
        /// </summary>
        [SerializeField, ShowIf(nameof(replaceSpecificRuneOrAddRuneAndLoseRune))]
        bool enableSpecificRuneActionValue;

        [SerializeField, ShowIf(nameof(enableSpecificRuneActionValue))]
        int specificRuneActionValue;

        [SerializeField]
        bool enableSecondVirtueChange;

        /// <summary>
        /// Initialized after this omen's own change and removed before it; its description is
        /// appended on a new line.
        /// </summary>
        [SerializeField, ShowIf(nameof(enableSecondVirtueChange))]
        OnNewRuneOmenData secondVirtueChange;

        /// <summary>
        /// Set on chained assets so that only the head of a chain plays omen feedback.
        /// </summary>
        [SerializeField]
        bool isSecondVirtueChange;

        /// <summary>
        /// Snapshots of overwritten runes for OmenRemoved, kept out of the saved asset: oldRune for
        /// the single-slot modes, oldRunes for ReplaceAllRunes, oldRuneLoseRune for the slot
        /// emptied by loseRune.
        /// </summary>
        [System.NonSerialized]
        private Rune oldRune;
        [System.NonSerialized]
        private Rune[] oldRunes;
        [System.NonSerialized]
        private Rune oldRuneLoseRune;

        public bool AddRune => newRuneType == NewRuneType.AddRune;
        public bool LoseRune => loseRune;
        /// <summary>
        /// Drives the inspector visibility of the specific-rune fields, which are needed for
        /// ReplaceSpecificRune and for AddRune with loseRune.
        /// </summary>
        bool replaceSpecificRuneOrAddRuneAndLoseRune => newRuneType == NewRuneType.ReplaceSpecificRune || (AddRune && loseRune);
        public bool ReplaceAllRunes => newRuneType == NewRuneType.ReplaceAllRunes;

        public override void Initialize(OmenInstance omenInstance)
        {
            // Resets to the non-shuffled layout first, so the indices found and saved below refer
            // to that layout.
            RunesPanelInitializer runesPanelInitializer = runesPanelGameObjectReference.value.GetComponent<RunesPanelInitializer>();
            // Cleared so that a snapshot from an earlier run is never restored; when no slot
            // matches below, oldRune stays null and OmenRemoved skips the single-slot restore.
            oldRune = null;
            oldRuneLoseRune = null;
            runesPanelInitializer.ResetRunesToNonShuffledRunes();

            //Action::AddRune::Start
            if(newRuneType == NewRuneType.AddRune)
            {
                if(loseRune)
                {
                    // Example: runes [A, B, X] with specificRuneBattleAction X and mostRight
                    // false. Index 2 is found, X is saved and the slot is emptied, then
                    // GetEmptyIndex scans from index 2 and picks that same freed slot for the new
                    // rune.
                    int runeIndex = GetSpecificRuneIndex();
                    if(runeIndex >= 0)
                    {
                        Rune rune = runesPanelInitializer.Runes[runeIndex];
                        oldRuneLoseRune = new Rune(rune.FaceName, rune.ActionValue, rune.BattleAction, rune.index);
                        // A null action with value 0 leaves the slot empty.
                        runesPanelInitializer.ReplaceRuneWithNewRune(null, 0, runeIndex, false);
                    }
                }

                int emptyIndex = GetEmptyIndex();
                if (emptyIndex >= 0)
                { 
                    Rune rune = runesPanelInitializer.Runes[emptyIndex];
                    // Saved with no replaced action, and the copy's index is then set to the array
                    // position being filled.
                    SetOldRune(rune);
                    oldRune.index = emptyIndex;

                    runesPanelInitializer.AddNewRune(BattleAction, ActionValue, emptyIndex);
                }
            }
            //Action::AddRune::End
            //Action::ReplaceSpecificRune::Start
            else if(newRuneType == NewRuneType.ReplaceSpecificRune)
            {
                int runeIndex = GetSpecificRuneIndex();
                if (runeIndex >= 0)
                {
                    Rune rune = runesPanelInitializer.Runes[runeIndex];
                    // BattleAction is stored as the replacing action, so OmenRemoved can find the
                    // rune again if it has moved to another slot.
                    SetOldRune(rune, BattleAction);

                    runesPanelInitializer.ReplaceRuneWithNewRune(BattleAction, ActionValue, runeIndex, false);
                }
            }
            //Action::ReplaceSpecificRune::End
            //Action::ReplaceRune::Start
            else if(newRuneType == NewRuneType.ReplaceRune)
            {
                // Picks the outermost filled slot in the mostRight direction, whatever action it
                // holds.
                int runeIndex = GetNonEmptyIndex();
                if (runeIndex >= 0)
                {
                    Rune rune = runesPanelInitializer.Runes[runeIndex];
                    SetOldRune(rune, BattleAction);

                    runesPanelInitializer.ReplaceRuneWithNewRune(BattleAction, ActionValue, runeIndex, false);
                }
            }
            //Action::ReplaceRune::End
            //Action::ReplaceAllRunes::Start
            else if (newRuneType == NewRuneType.ReplaceAllRunes)
            {
                // Every slot is copied, empty ones included, but only filled slots are replaced:
                // [A, empty, B] becomes [N, empty, N], and all three copies are restored later.
                oldRunes = new Rune[runesPanelInitializer.Runes.Length];

                for(int i = 0; i < oldRunes.Length; i++)
                {
                    Rune rune = runesPanelInitializer.Runes[i];
                    oldRunes[i] = new Rune(rune.FaceName, rune.ActionValue, rune.BattleAction, rune.index);

                    if(rune.BattleAction != null)
                    {
                        runesPanelInitializer.ReplaceRuneWithNewRune(BattleAction, ActionValue, i, false);
                    }
                }
            }
            //Action::ReplaceAllRunes::End

            if(enableSecondVirtueChange)
            {
                // Runs after this omen's change, so the chained omen's index search sees the panel
                // this one left.
                secondVirtueChange.Initialize(omenInstance);
            }

            if(!isSecondVirtueChange)
            {
                // Feedback waits 5 frames and is played only by the head of a chain, so a chained
                // pair plays it once.
                InvokeAlternatives.InvokeAfterMultipleFrames(ReferenceSingleton<CoroutineHandler>.Instance, 5, delegate
                {
                    omenInstance.EnqueueOmenFeedbackAndPlay();
                });
            }
        }

        void SetOldRune(Rune rune, BattleAction replacedBattleAction = null)
        {
            // A new Rune is built so that later edits to the panel's rune do not alter the
            // snapshot.
            oldRune = new Rune(rune.FaceName, rune.ActionValue, rune.BattleAction, rune.index, replacedBattleAction);
        }

        public override void OmenRemoved()
        {
            // The chained omen is undone first, the reverse of the order in which they were
            // applied.
            if(enableSecondVirtueChange)
            {
                secondVirtueChange.OmenRemoved();
            }

            RunesPanelInitializer runesPanelInitializer = runesPanelGameObjectReference.value.GetComponent<RunesPanelInitializer>();
            // Resets to the non-shuffled layout, the same one Initialize saved its indices
            // against.
            runesPanelInitializer.ResetRunesToNonShuffledRunes();

            if(ReplaceAllRunes)
            {
                // Every saved slot is written back, including slots that were empty.
                for (int i = 0; i < oldRunes.Length; i++)
                {
                    runesPanelInitializer.GoBackToOldRune(oldRunes[i]);
                }
            }
            else if(oldRune != null)
            {
                // If the saved slot no longer holds the replacing action, the whole panel is
                // searched and the last slot holding it is used. For example, a rune replaced at
                // index 1 that now sits at 3 gives index 3. With no match the saved index is kept.
                if(oldRune.ReplacedBattleAction && runesPanelInitializer.Runes[oldRune.index].BattleAction != oldRune.ReplacedBattleAction)
                {
                    Rune[] runes = runesPanelInitializer.Runes;
                    for (int i = 0; i < runes.Length; i++)
                    {
                        if (runes[i].BattleAction == oldRune.ReplacedBattleAction)
                        {
                            oldRune.index = i;
                        }
                    }
                }

                runesPanelInitializer.GoBackToOldRune(oldRune);
            }

            // Restored after oldRune, so when both share a slot, as in the Initialize example, the
            // lost rune is written last.
            if(AddRune && loseRune && oldRuneLoseRune != null)
            {
                runesPanelInitializer.GoBackToOldRune(oldRuneLoseRune);
            }

        }

        /// <summary>
        /// Returns the first empty slot in the mostRight scan direction, or -1 when every slot
        /// holds an action.
        /// </summary>
        public int GetEmptyIndex()
        {
            Rune[] runes = runesPanelGameObjectReference.value.GetComponent<RunesPanelInitializer>().Runes;

            if (!mostRight)
            {
                for (int i = runes.Length - 1; i >= 0; i--)
                {
                    if (runes[i].BattleAction == null)
                    {
                        return i;
                    }
                }
            }
            else
            {
                for (int i = 0; i < runes.Length; i++)
                {
                    if (runes[i].BattleAction == null)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the first slot in the scan direction holding specificRuneBattleAction, and also
        /// specificRuneActionValue when enableSpecificRuneActionValue is set, or -1. Example with
        /// value 2 required on [S1, S2, S2]: mostRight false gives 2, true gives 1.
        /// </summary>
        public int GetSpecificRuneIndex()
        {
            Rune[] runes = runesPanelGameObjectReference.value.GetComponent<RunesPanelInitializer>().Runes;

            if (!mostRight)
            {
                for (int i = runes.Length - 1; i >= 0; i--)
                {
                    if (runes[i].BattleAction == specificRuneBattleAction)
                    {
                        if(enableSpecificRuneActionValue)
                        {
                            if(runes[i].ActionValue == specificRuneActionValue)
                            {
                                return i;
                            }
                        }
                        else
                        {
                            return i;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < runes.Length; i++)
                {
                    if (runes[i].BattleAction == specificRuneBattleAction)
                    {
                        if (enableSpecificRuneActionValue)
                        {
                            if (runes[i].ActionValue == specificRuneActionValue)
                            {
                                return i;
                            }
                        }
                        else
                        {
                            return i;
                        }
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the first filled slot in the scan direction, or -1 when all slots are empty.
        /// </summary>
        public int GetNonEmptyIndex()
        {
            Rune[] runes = runesPanelGameObjectReference.value.GetComponent<RunesPanelInitializer>().Runes;

            if (!mostRight)
            {
                for (int i = runes.Length - 1; i >= 0; i--)
                {
                    if (runes[i].BattleAction != null)
                    {
                        return i;
                    }
                }
            }
            else
            {
                for (int i = 0; i < runes.Length; i++)
                {
                    if (runes[i].BattleAction != null)
                    {
                        return i;
                    }
                }
            }

            return -1;
        }

        public override string OmenConvertedDescription()
        {
            // Appends the chained omen's description on a new line; the recursive call follows the
            // whole chain.
            string AppendSecondVirtueChangeConditionallyLocalizedDescription(string description)
            {
                if (enableSecondVirtueChange)
                {
                    return description + "\n" + secondVirtueChange.OmenConvertedDescription();
                }

                return description;
            }

            if (newRuneType == NewRuneType.AddRune)
            {
                string receiveVirtueText = GetLocalizedString(receiveVirtueID);
                string mostRightOrLeftText = GetLocalizedString(mostRight ? rightmostID : leftmostID);
                string result = "";

                // With no value, the {1} placeholder and a following space are dropped and {2}
                // becomes {1}, so a template using {0}, {1} and {2} takes the two arguments passed
                // below.
                if (ActionValue == EffectsValues.NO_VALUE)
                {
                    receiveVirtueText = receiveVirtueText.Replace("{1} ", "").Replace("{1}", "");
                    receiveVirtueText = receiveVirtueText.Replace("{2}", "{1}");

                    result = Smart.Format(receiveVirtueText, BattleAction.GetActionName(), mostRightOrLeftText);
                }
                else
                {
                    result = Smart.Format(receiveVirtueText, BattleAction.GetActionName(), ActionValue, mostRightOrLeftText);
                }

                if(loseRune)
                {
                    result  = AppendLoseRuneLocalizedDescription(result);
                }

                return AppendSecondVirtueChangeConditionallyLocalizedDescription(result);
            }
            else if(newRuneType == NewRuneType.ReplaceSpecificRune)
            {
                string replaceSpecificVirtueText = GetLocalizedString(replaceSpecificVirtueID);

                // Placeholders follow the argument order in the final call: {0} specific rune, {1}
                // its value, {2} new action, {3} new value. Each missing value is removed and the
                // later placeholders shift down to stay contiguous.
                if (ActionValue == EffectsValues.NO_VALUE)
                {
                    replaceSpecificVirtueText = replaceSpecificVirtueText.Replace("{3} ", "").Replace("{3}", "");
                    if(!enableSpecificRuneActionValue)
                    {
                        replaceSpecificVirtueText = replaceSpecificVirtueText.Replace("{1} ", "").Replace("{1}", "");
                        replaceSpecificVirtueText = replaceSpecificVirtueText.Replace("{2}", "{1}");

                        return AppendSecondVirtueChangeConditionallyLocalizedDescription(Smart.Format(replaceSpecificVirtueText, specificRuneBattleAction.GetActionName(), BattleAction.GetActionName()));
                    }
                    else
                    {
                        return AppendSecondVirtueChangeConditionallyLocalizedDescription(Smart.Format(replaceSpecificVirtueText, specificRuneBattleAction.GetActionName(), specificRuneActionValue, BattleAction.GetActionName()));
                    }
                }
                else
                {
                    if (!enableSpecificRuneActionValue)
                    {
                        // {2} is renamed before {3}, so {3} moves to {2} only after the old {2}
                        // has already become {1}.
                        replaceSpecificVirtueText = replaceSpecificVirtueText.Replace("{1} ", "").Replace("{1}", "");
                        replaceSpecificVirtueText = replaceSpecificVirtueText.Replace("{2}", "{1}");
                        replaceSpecificVirtueText = replaceSpecificVirtueText.Replace("{3}", "{2}");

                        return AppendSecondVirtueChangeConditionallyLocalizedDescription(Smart.Format(replaceSpecificVirtueText, specificRuneBattleAction.GetActionName(), BattleAction.GetActionName(), ActionValue));
                    }
                    else
                    {
                        return AppendSecondVirtueChangeConditionallyLocalizedDescription(Smart.Format(replaceSpecificVirtueText, specificRuneBattleAction.GetActionName(), specificRuneActionValue, BattleAction.GetActionName(), ActionValue));
                    }
                }
            }
            else if(newRuneType == NewRuneType.ReplaceRune)
            {
                string replaceVirtueText = GetLocalizedString(replaceVirtueID);
                string mostRightOrLeftText = GetLocalizedString(mostRight ? rightmostID : leftmostID);
                string result = "";

                if (ActionValue == EffectsValues.NO_VALUE)
                {
                    // Arguments are slot label, action and value; with no value, {2} is removed
                    // and the space after {1} is dropped.
                    replaceVirtueText = replaceVirtueText.Replace("{2}", "").Replace("{1} ", "{1}");

                    result = Smart.Format(replaceVirtueText, mostRightOrLeftText, BattleAction.GetActionName());
                }
                else
                {
                    result = Smart.Format(replaceVirtueText, mostRightOrLeftText, BattleAction.GetActionName(), ActionValue);
                }

                if (loseRune)
                {
                    result = AppendLoseRuneLocalizedDescription(result);
                }

                return AppendSecondVirtueChangeConditionallyLocalizedDescription(result);
            }
            else if(newRuneType == NewRuneType.ReplaceAllRunes)
            {
                string replaceAllVirtuesText = GetLocalizedString(replaceAllVirtuesID);

                if (ActionValue == EffectsValues.NO_VALUE)
                {
                    // Portuguese drops the space before {1}; other languages drop {1} with a
                    // following space, or {1} alone.
                    if (LanguagesIndexes.IsCurrentLanguagePortuguese())
                    {
                        replaceAllVirtuesText = replaceAllVirtuesText.Replace(" {1}", "");
                    }
                    else
                    {
                        replaceAllVirtuesText = replaceAllVirtuesText.Replace("{1} ", "").Replace("{1}", "");
                    }

                    return AppendSecondVirtueChangeConditionallyLocalizedDescription(Smart.Format(replaceAllVirtuesText, BattleAction.GetActionName()));
                }
                else
                {
                    return AppendSecondVirtueChangeConditionallyLocalizedDescription(Smart.Format(replaceAllVirtuesText, BattleAction.GetActionName(), ActionValue));
                }
            }

            // An unhandled newRuneType yields an empty description.
            return "";
        }

        string GetLocalizedString(string id)
        {
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(id);
        }

        /// <summary>
        /// Appends the lose-rune text on a new line; when no value is required, the template's {0}
        /// is removed and {1} is renumbered to {0}.
        /// </summary>
        string AppendLoseRuneLocalizedDescription(string description)
        {
            string loseSpecificVirtueText = GetLocalizedString(loseSpecificVirtueID);
            string result = "";
            if (!enableSpecificRuneActionValue)
            {
                loseSpecificVirtueText = loseSpecificVirtueText.Replace("{0} ", "").Replace("{0}", "");
                loseSpecificVirtueText = loseSpecificVirtueText.Replace("{1}", "{0}");

                result = Smart.Format(loseSpecificVirtueText, specificRuneBattleAction.GetActionName());
            }
            else
            {
                result = Smart.Format(loseSpecificVirtueText, specificRuneBattleAction.GetActionName(), specificRuneActionValue);
            }
            return description += "\n" + result;
        }
    }
}
