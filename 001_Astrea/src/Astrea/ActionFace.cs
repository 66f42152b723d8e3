/*
 * Holds one face of a die or rune: a base value with its battle action, an optional second value
 * and action, and a modifier for each that is added on top. Modifier entries are stored per
 * interaction kind in two lists. Toggling an entry sets its amount, then recomputes the total as
 * the sum of the entries whose interaction the current battle action has. Totals are written
 * through the modifier properties, which ignore writes while the matching lock is set, so
 * ResetActionValueModifiers unlocks before zeroing. The Turn...AndReset methods fold the modified
 * value into the base value.
 */
using System.Collections.Generic;
using Astrea.BattleActions;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Astrea
{
    [System.Serializable]
    public class ActionFace
    {
        [HideInInspector]
        public string FaceName;
        public int ActionValue;
        [SerializeField] [HideInInspector]
        private int m_actionValueModifier = 0;
        [HideInInspector]
        private bool m_isModifierLocked;
        /// <summary>
        /// Holds one entry per interaction kind for the first action. Entries stay even when their
        /// amount is 0 or when the action lacks the interaction.
        /// </summary>
        private List<ActionValueModifier> actionValueModifiers = new List<ActionValueModifier>();
        public BattleAction BattleAction;

        /// <summary>
        /// Gates the second-action toggles and removals; SecondModifiedActionValue is still
        /// computed when this is false.
        /// </summary>
        public bool EnableSecondAction;
        [ShowIf(nameof(EnableSecondAction)), AllowNesting] public int SecondActionValue;
        [SerializeField][HideInInspector]
        private int m_secondActionValueModifier = 0;
        [HideInInspector]
        private bool m_isSecondModifierLocked;
        private List<ActionValueModifier> secondActionValueModifiers = new List<ActionValueModifier>();
        [ShowIf(nameof(EnableSecondAction)), AllowNesting] public BattleAction SecondBattleAction;
        
        
        [HideInInspector] public bool KeepChanges;
        [HideInInspector] public bool KeepChangesForBattle;
        [HideInInspector] 
        public BattleAction NewBattleAction;
        [HideInInspector] public int NewActionValue;
        [HideInInspector] 
        public BattleAction NewSecondBattleAction;
        [HideInInspector] public int NewSecondActionValue;

        /// <summary>
        /// The setter keeps the old value while m_isModifierLocked is set; for example, if it is
        /// locked at 2, assigning 5 leaves 2.
        /// </summary>
        public int ActionValueModifier 
        {
            get { return m_actionValueModifier; }
            set
            {
                if (!m_isModifierLocked)
                {
                    m_actionValueModifier = value;
                }
            }
        }

        /// <summary>
        /// Esta propriedade garante que nunca é null
        /// </summary>
        private List<ActionValueModifier> GetActionValueModifiers(ref List<ActionValueModifier> actionValueModifiersRef)
        {
            // Replacing null through the ref writes the new list back into the caller's field, so
            // later reads see it. The list is also returned so calls such as Clear() can chain on
            // it.
            if (actionValueModifiersRef == null)
            {
                actionValueModifiersRef = new List<ActionValueModifier>();
            }
            return actionValueModifiersRef;
            
        }

        /// <summary>
        /// Example: ActionValue 4 with a modifier total of 2 gives 6; a negative total lowers the
        /// value.
        /// </summary>
        public int ModifiedActionValue => ActionValue + ActionValueModifier;

        [HideInInspector] 
        public int SecondActionValueModifier
        {
            get { return m_secondActionValueModifier; }
            set
            {
                if (!m_isSecondModifierLocked)
                {
                    m_secondActionValueModifier = value;
                }
            }
        }

        public int SecondModifiedActionValue => SecondActionValue + SecondActionValueModifier;

        public ActionFace()
        {
            
        }

        public ActionFace(string FaceName, int ActionValue, BattleAction BattleAction)
        {
            this.FaceName = FaceName;
            this.ActionValue = ActionValue;

            if (BattleAction != null)
            {
                this.BattleAction = BattleAction;
            }
        }

        public ActionFace(string FaceName, int ActionValue, BattleAction BattleAction, int SecondActionValue, BattleAction SecondBattleAction)
        {
            this.FaceName = FaceName;
            this.ActionValue = ActionValue;

            if (BattleAction != null)
            {
                this.BattleAction = BattleAction;
            }

            // This overload always turns the second action on; the three-argument constructor
            // leaves it off.
            EnableSecondAction = true;
            this.SecondActionValue = SecondActionValue;
            
            if (SecondBattleAction != null)
            {
                this.SecondBattleAction = SecondBattleAction;
            }
        }

        /// <summary>
        /// Applies every external entry to both lists: an entry of the same interaction takes the
        /// new amount, otherwise one is added, and both totals are recomputed. The inner calls
        /// already walk the whole list and set amounts rather than adding them, so repeating them
        /// per entry gives the same result. An empty list changes nothing.
        /// </summary>
        public void ToggleActionValueModifier(List<ActionValueModifier> actionValueModifiersExternal)
        {
            for (int i = 0; i < actionValueModifiersExternal.Count; i++)
            {
                ToggleActionValueModifierFirstAction(actionValueModifiersExternal);
                ToggleActionValueModifierSecondAction(actionValueModifiersExternal);
            }
        }

        /// <summary>
        /// Passes each entry to the first action's list; the total is recomputed after every entry.
        /// </summary>
        private void ToggleActionValueModifierFirstAction(List<ActionValueModifier> actionValueModifiersExternal)
        {
            for (int i = 0; i < actionValueModifiersExternal.Count; i++)
            {
                ActionValueModifier actionValueModifier = actionValueModifiersExternal[i];
                ToggleActionValueModifier(actionValueModifier.ActionValueModifierAmount,
                    actionValueModifier.BattleActionInteractionEnum, ref BattleAction, ref actionValueModifiers, true);
            }
        }

        private void ToggleActionValueModifierSecondAction(List<ActionValueModifier> actionValueModifiersExternal)
        {
            for (int i = 0; i < actionValueModifiersExternal.Count; i++)
            {
                // When the second action is disabled, its list and modifier are left untouched.
                if (EnableSecondAction)
                {
                    ActionValueModifier actionValueModifier = actionValueModifiersExternal[i];
                    ToggleActionValueModifier(actionValueModifier.ActionValueModifierAmount, actionValueModifier.BattleActionInteractionEnum, ref SecondBattleAction, ref secondActionValueModifiers, false);
                }
            }
        }
        
        private void ToggleActionValueModifier(int actionValueModifierAmount, BattleActionInteractionEnum battleActionInteractionEnum, ref BattleAction battleAction, ref List<ActionValueModifier> actionValueModifiersRef, bool firstAction)
        {
            // Makes sure the target list exists before the entry lookup in the overload below.
            GetActionValueModifiers(ref actionValueModifiersRef);

            ToggleActionValueModifier(actionValueModifierAmount, battleActionInteractionEnum, ref actionValueModifiersRef, firstAction);
        }

        /// <summary>
        /// Sets the amount for the interaction, adding an entry if none exists, then puts the sum
        /// of the entries that the action has in the face's modifier.
        /// </summary>
        private void ToggleActionValueModifier(int actionValueModifierAmount, BattleActionInteractionEnum battleActionInteractionEnum, ref List<ActionValueModifier> actionValueModifiersRef, bool firstAction)
        {
            // Every entry with the same interaction gets the amount, and a new one is added only
            // when none matched, so each list keeps at most one entry per interaction.
            bool battleActionInteractionEnumFound = false;

            for (int i = 0; i < actionValueModifiersRef.Count; i++)
            {
                if (actionValueModifiersRef[i].BattleActionInteractionEnum == battleActionInteractionEnum)
                {
                    battleActionInteractionEnumFound = true;
                    actionValueModifiersRef[i].ActionValueModifierAmount = actionValueModifierAmount;
                }
            }

            if (!battleActionInteractionEnumFound)
            {
                actionValueModifiersRef.Add(new ActionValueModifier(actionValueModifierAmount, battleActionInteractionEnum));
            }
            
            // The recomputation reads the fields directly; these are the same lists the callers
            // pass by ref.
            if (firstAction)
            {
                // The lambda writes through the property, so a locked modifier keeps its value.
                UpdateActionValueModifierTotalSingleAction(ref actionValueModifiers, BattleAction, (value) => ActionValueModifier = value);
            }
            else
            {
                UpdateActionValueModifierTotalSingleAction(ref secondActionValueModifiers, SecondBattleAction, (value) => SecondActionValueModifier = value);
            }
        }

        private void UpdateActionValueModifierTotalSingleAction(ref List<ActionValueModifier> actionValueModifiersRef, BattleAction battleAction, UnityAction<int> actionValueModifierSetterAction)
        {
            GetActionValueModifiers(ref actionValueModifiersRef);
            
            // Example: entries {X:+2, Y:+3} with an action that has only X give a total of 2.
            int totalWithModifiers = 0;
            for (int i = 0; i < actionValueModifiersRef.Count; i++)
            {
                // A modifier counts only when the action has that interaction. The entry keeps its
                // amount, so it counts again once the action changes to one that has it.
                if (battleAction.BaseBattleActionData.HasBattleActionInteractionEnum(actionValueModifiersRef[i].BattleActionInteractionEnum))
                    totalWithModifiers += actionValueModifiersRef[i].ActionValueModifierAmount;
            }
            
            actionValueModifierSetterAction(totalWithModifiers);
        }

        /// <summary>
        /// Re-runs the toggle with each list as its own input. This keeps every amount and only
        /// recomputes both totals against the current BattleAction and SecondBattleAction, for
        /// example after either action changes.
        /// </summary>
        public void UpdateActionValueModifier()
        {
            ToggleActionValueModifierFirstAction(GetActionValueModifiers(ref actionValueModifiers));
            ToggleActionValueModifierSecondAction(GetActionValueModifiers(ref secondActionValueModifiers));
        }

        public void RemoveActionValueModifier(BattleActionInteractionEnum battleActionInteractionEnum)
        {
            // The entry is set to 0 rather than removed, and an absent entry is added with amount
            // 0; either way it adds nothing to the total.
            ToggleActionValueModifier(0, battleActionInteractionEnum, ref BattleAction, ref actionValueModifiers, true);

            if (EnableSecondAction)
            {
                ToggleActionValueModifier(0, battleActionInteractionEnum, ref SecondBattleAction, ref secondActionValueModifiers, false);
            }
        }

        public void ResetActionValueModifiers()
        {
            // Unlocks first, otherwise the zero writes below would be dropped; both locks stay off
            // afterwards.
            UnlockActionModifiers();
            ActionValueModifier = 0;
            GetActionValueModifiers(ref actionValueModifiers).Clear();
            
            SecondActionValueModifier = 0;
            GetActionValueModifiers(ref secondActionValueModifiers).Clear();
        }

        public string ValueText(int value)
        {
            // Either sentinel shows as a single space: for example, -1 gives " " and 3 gives "3".
            return value == EffectsValues.NO_VALUE || value == -1 ? " " : value.ToString();
        }

        public void TurnActionValueIntoModifiedActionValueAndReset()
        {
            // Example: ActionValue 4 with modifier 2 becomes 6, and the modifier becomes 0. The
            // zero goes through the property, so it only takes effect while unlocked; the entries
            // are cleared either way.
            ActionValue = ModifiedActionValue;
            ActionValueModifier = 0;
            GetActionValueModifiers(ref actionValueModifiers).Clear();
        }
        
        public void TurnSecondActionValueIntoModifiedActionValueAndReset()
        {
            // Same folding for the second action; its zero write obeys the second lock.
            SecondActionValue = SecondModifiedActionValue;
            SecondActionValueModifier = 0;
            GetActionValueModifiers(ref secondActionValueModifiers).Clear();
        }
        
        /// <summary>
        /// Locks only the stored total. Entries can still change, but recomputed totals are dropped
        /// by the setter until the lock is released.
        /// </summary>
        public void SetActionModifierLock(bool isLocked)
        {
            m_isModifierLocked = isLocked;
        }
        
        public void SetSecondActionModifierLock(bool isLocked)
        {
            m_isSecondModifierLocked = isLocked;
        }

        public void UnlockActionModifiers()
        {
            SetActionModifierLock(false);
            SetSecondActionModifierLock(false);
        }
    }
}
