/*
 * Supplies the text shown by a Rewired ControlMapper input-remapping screen, as an
 * inspector-configured asset. Most strings come from Unity Localization LocalizedString fields,
 * resolved again on every read so they follow the selected locale. Messages with placeholders are
 * filled with string.Format. Names of players, controllers, keys, actions, categories and layouts
 * come from Rewired's runtime data; action names are then looked up through the game's
 * LocalizationManager. Initialize must run before the custom-entry lookups, because it builds the
 * dictionary they read.
 */
using System;
using UnityEngine;
using Rewired.UI.ControlMapper;

namespace Astrea {
    /// <summary>
    /// The CreateAssetMenu attribute lets designers create this asset from the Data submenu. The
    /// Header attributes split the fields into Base and Extra groups in the inspector.
    /// </summary>
    [CreateAssetMenu(fileName = "LanguageDataStringReference", menuName = "Data/LanguageDataStringReference")]
    public class LanguageDataStringReference : LanguageDataBase {
        /// <summary>
        /// Each LocalizedString names a table entry chosen in the inspector. Where a tooltip lists
        /// {0}, {1} or {2}, the localized text is used as a string.Format pattern by the matching
        /// Get...Message method below.
        /// </summary>
        [Header("Base")]
        [SerializeField] private UnityEngine.Localization.LocalizedString _yes;
        [SerializeField] private UnityEngine.Localization.LocalizedString _no;
        [SerializeField] private UnityEngine.Localization.LocalizedString _replace;
        [SerializeField] private UnityEngine.Localization.LocalizedString _remove;
        [SerializeField] private UnityEngine.Localization.LocalizedString _swap;
        [SerializeField] private UnityEngine.Localization.LocalizedString _cancel;
        [SerializeField] private UnityEngine.Localization.LocalizedString _default;
        /// <summary>
        /// Filled by GetJoystickElementAssignmentPollingWindowMessage, which passes the action name
        /// as {0}.
        /// </summary>
        [SerializeField] [Tooltip("{0} = Action Name")]
        private UnityEngine.Localization.LocalizedString _joystickElementAssignmentPollingWindowMessage;
        [SerializeField] [Tooltip("{0} = Action Name")]
        private UnityEngine.Localization.LocalizedString _keyboardElementAssignmentPollingWindowMessage;
        [SerializeField] private UnityEngine.Localization.LocalizedString _assignmentConflict;
        [SerializeField] [Tooltip("{0} = Element Name")]
        private UnityEngine.Localization.LocalizedString _elementAlreadyInUseCanReplace;
        [SerializeField] private UnityEngine.Localization.LocalizedString _restoreDefaultsTitle;
        /// <summary>
        /// Read by restoreDefaultsWindowMessage only when Rewired reports at most one player.
        /// </summary>
        [SerializeField] [Tooltip("Message for a single player game.")]
        private UnityEngine.Localization.LocalizedString _restoreDefaultsDescription;
        [SerializeField] private UnityEngine.Localization.LocalizedString _actionColumnLabel;
        [SerializeField] private UnityEngine.Localization.LocalizedString _keyboardColumnLabel;
        [SerializeField] private UnityEngine.Localization.LocalizedString _mouseColumnLabel;
        [SerializeField] private UnityEngine.Localization.LocalizedString _controllerColumnLabel;
        [SerializeField] private UnityEngine.Localization.LocalizedString _restoreDefaultsButtonLabel;
        /// <summary>
        /// Holds the modifier labels and separator used by ModifierKeyFlagsToString and the
        /// keyboard overload of GetElementIdentifierName. Unlike the other fields, these are plain
        /// strings, not localized references.
        /// </summary>
        [SerializeField] private ModifierKeys _modifierKeys;



        /// <summary>
        /// These fields feed the remaining overrides. Several of them take placeholders, whose
        /// order must match the argument order of the methods that format them.
        /// </summary>
        [Header("Extra")]
        [SerializeField] private UnityEngine.Localization.LocalizedString _add;
        [SerializeField] private UnityEngine.Localization.LocalizedString _none;
        [SerializeField] private UnityEngine.Localization.LocalizedString _okay;
        [SerializeField] private UnityEngine.Localization.LocalizedString _done;
        [SerializeField] private UnityEngine.Localization.LocalizedString _assignControllerWindowTitle;
        [SerializeField] private UnityEngine.Localization.LocalizedString _assignControllerWindowMessage;
        [SerializeField] private UnityEngine.Localization.LocalizedString _controllerAssignmentConflictWindowTitle;
        [SerializeField] private UnityEngine.Localization.LocalizedString _elementAssignmentPrePollingWindowMessage;
        [SerializeField] private UnityEngine.Localization.LocalizedString _elementAssignmentConflictWindowMessage;
        /// <summary>
        /// The placeholder order matches GetControllerAssignmentConflictWindowMessage, which passes
        /// joystick name, other player and this player in that order.
        /// </summary>
        [SerializeField] [Tooltip("{0} = Joystick Name\n{1} = Other Player Name\n{2} = This Player Name")]
        private UnityEngine.Localization.LocalizedString _controllerAssignmentConflictWindowMessage;
        /// <summary>
        /// Formatted by GetJoystickElementAssignmentPollingWindowMessage_FullAxisFieldOnly, with
        /// the action name as {0}.
        /// </summary>
        [SerializeField] [Tooltip("This text is only displayed when split-axis fields have been disabled and the user clicks on the full-axis field. Button/key/D-pad input cannot be assigned to a full-axis field.\n{0} = Action Name")]
        private UnityEngine.Localization.LocalizedString _joystickElementAssignmentPollingWindowMessage_fullAxisFieldOnly;
        [SerializeField] [Tooltip("{0} = Action Name")]
        private UnityEngine.Localization.LocalizedString _mouseElementAssignmentPollingWindowMessage;
        [SerializeField] [Tooltip("This text is only displayed when split-axis fields have been disabled and the user clicks on the full-axis field. Button/key/D-pad input cannot be assigned to a full-axis field.\n{0} = Action Name")]
        private UnityEngine.Localization.LocalizedString _mouseElementAssignmentPollingWindowMessage_fullAxisFieldOnly;
        [SerializeField] [Tooltip("{0} = Element Name")]
        private UnityEngine.Localization.LocalizedString _elementAlreadyInUseBlocked;
        /// <summary>
        /// Chosen by GetElementAlreadyInUseCanReplace only when its allowConflicts argument is
        /// true; otherwise _elementAlreadyInUseCanReplace is used.
        /// </summary>
        [SerializeField] [Tooltip("{0} = Element Name")]
        private UnityEngine.Localization.LocalizedString _elementAlreadyInUseCanReplace_conflictAllowed;
        [SerializeField] private UnityEngine.Localization.LocalizedString _mouseAssignmentConflictWindowTitle;
        [SerializeField] [Tooltip("{0} = Other Player Name\n{1} = This Player Name")]
        private UnityEngine.Localization.LocalizedString _mouseAssignmentConflictWindowMessage;
        [SerializeField] private UnityEngine.Localization.LocalizedString _calibrateControllerWindowTitle;
        [SerializeField] private UnityEngine.Localization.LocalizedString _calibrateAxisStep1WindowTitle;
        [SerializeField] [Tooltip("{0} = Axis Name")]
        private UnityEngine.Localization.LocalizedString _calibrateAxisStep1WindowMessage;
        [SerializeField] private UnityEngine.Localization.LocalizedString _calibrateAxisStep2WindowTitle;
        [SerializeField] [Tooltip("{0} = Axis Name")]
        private UnityEngine.Localization.LocalizedString _calibrateAxisStep2WindowMessage;
        [SerializeField] private UnityEngine.Localization.LocalizedString _inputBehaviorSettingsWindowTitle;
        /// <summary>
        /// Read by restoreDefaultsWindowMessage when Rewired reports two or more players.
        /// </summary>
        [SerializeField] [Tooltip("Message for a multi-player game.")]
        private UnityEngine.Localization.LocalizedString _restoreDefaultsWindowMessage_multiPlayer;
        [SerializeField] private UnityEngine.Localization.LocalizedString _removeControllerButtonLabel;
        [SerializeField] private UnityEngine.Localization.LocalizedString _calibrateControllerButtonLabel;
        [SerializeField] private UnityEngine.Localization.LocalizedString _assignControllerButtonLabel;
        [SerializeField] private UnityEngine.Localization.LocalizedString _inputBehaviorSettingsButtonLabel;
        [SerializeField] private UnityEngine.Localization.LocalizedString _doneButtonLabel;
        [SerializeField] private UnityEngine.Localization.LocalizedString _playersGroupLabel;
        [SerializeField] private UnityEngine.Localization.LocalizedString _controllerSettingsGroupLabel;
        [SerializeField] private UnityEngine.Localization.LocalizedString _assignedControllersGroupLabel;
        [SerializeField] private UnityEngine.Localization.LocalizedString _settingsGroupLabel;
        [SerializeField] private UnityEngine.Localization.LocalizedString _mapCategoriesGroupLabel;
        [SerializeField] private UnityEngine.Localization.LocalizedString _calibrateWindow_deadZoneSliderLabel;
        [SerializeField] private UnityEngine.Localization.LocalizedString _calibrateWindow_zeroSliderLabel;
        [SerializeField] private UnityEngine.Localization.LocalizedString _calibrateWindow_sensitivitySliderLabel;
        [SerializeField] private UnityEngine.Localization.LocalizedString _calibrateWindow_invertToggleLabel;
        [SerializeField] private UnityEngine.Localization.LocalizedString _calibrateWindow_calibrateButtonLabel;
        /// <summary>
        /// Inspector-edited key/value pairs. Initialize turns them into customDict through
        /// CustomEntry.ToDictionary, which drops unusable and repeated entries.
        /// </summary>
        [SerializeField] private CustomEntry[] _customEntries;


        /// <summary>
        /// Not marked SerializeField, so it is not saved with the asset. It only stops Initialize
        /// from rebuilding customDict within a session.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// Stays null until Initialize runs. GetCustomEntry and ContainsCustomEntryKey dereference
        /// it directly, so calling them earlier throws a NullReferenceException.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> customDict;

        /// <summary>
        /// Runs its body at most once while _initialized is true. Edits made to _customEntries
        /// after that point are not picked up by the lookups.
        /// </summary>
        public override void Initialize() {
            if(_initialized) return;

            // Create custom data dictionary
            customDict = CustomEntry.ToDictionary(_customEntries);

            _initialized = true;
        }

        /// <summary>
        /// Null or empty keys short-circuit to an empty string before the dictionary is touched. A
        /// key that is absent also yields an empty string, so callers cannot tell a missing key
        /// from an empty key by the result alone.
        /// </summary>
        public override string GetCustomEntry(string key) {
            if(string.IsNullOrEmpty(key)) return string.Empty;

            string value;
            if(!customDict.TryGetValue(key, out value)) return string.Empty;

            return value;
        }

        /// <summary>
        /// Returns false for null or empty keys without reading customDict. Other keys depend on
        /// Initialize having filled the dictionary.
        /// </summary>
        public override bool ContainsCustomEntryKey(string key) {
            if(string.IsNullOrEmpty(key)) return false;
            return customDict.ContainsKey(key);
        }

        #region Base Language

        /// <summary>
        /// Each getter calls GetLocalizedString on every access rather than caching a value. Text
        /// therefore reflects the locale active at the moment the UI reads it.
        /// </summary>
        public override string yes { get { return _yes.GetLocalizedString(); } }
        public override string no { get { return _no.GetLocalizedString(); } }
        public override string add { get { return _add.GetLocalizedString(); } }
        public override string replace { get { return _replace.GetLocalizedString(); } }
        public override string remove { get { return _remove.GetLocalizedString(); } }
        public override string swap { get { return _swap.GetLocalizedString(); } }
        public override string cancel { get { return _cancel.GetLocalizedString(); } }
        public override string none { get { return _none.GetLocalizedString(); } }
        public override string okay { get { return _okay.GetLocalizedString(); } }
        public override string done { get { return _done.GetLocalizedString(); } }
        public override string default_ { get { return _default.GetLocalizedString(); } }


        public override string assignControllerWindowTitle { get { return _assignControllerWindowTitle.GetLocalizedString(); } }
        public override string assignControllerWindowMessage { get { return _assignControllerWindowMessage.GetLocalizedString(); } }
        public override string controllerAssignmentConflictWindowTitle { get { return _controllerAssignmentConflictWindowTitle.GetLocalizedString(); } }
        public override string elementAssignmentPrePollingWindowMessage { get { return _elementAssignmentPrePollingWindowMessage.GetLocalizedString(); } }
        /// <summary>
        /// This override reads the _assignmentConflict field from the Base group.
        /// </summary>
        public override string elementAssignmentConflictWindowMessage { get { return _assignmentConflict.GetLocalizedString(); } }
        public override string mouseAssignmentConflictWindowTitle { get { return _mouseAssignmentConflictWindowTitle.GetLocalizedString(); } }
        public override string calibrateControllerWindowTitle { get { return _calibrateControllerWindowTitle.GetLocalizedString(); } }
        public override string calibrateAxisStep1WindowTitle { get { return _calibrateAxisStep1WindowTitle.GetLocalizedString(); } }
        public override string calibrateAxisStep2WindowTitle { get { return _calibrateAxisStep2WindowTitle.GetLocalizedString(); } }
        public override string inputBehaviorSettingsWindowTitle { get { return _inputBehaviorSettingsWindowTitle.GetLocalizedString(); } }
        public override string restoreDefaultsWindowTitle { get { return _restoreDefaultsTitle.GetLocalizedString(); } }

        public override string actionColumnLabel { get { return _actionColumnLabel.GetLocalizedString(); } }
        public override string keyboardColumnLabel { get { return _keyboardColumnLabel.GetLocalizedString(); } }
        public override string mouseColumnLabel { get { return _mouseColumnLabel.GetLocalizedString(); } }
        public override string controllerColumnLabel { get { return _controllerColumnLabel.GetLocalizedString(); } }
        public override string removeControllerButtonLabel { get { return _removeControllerButtonLabel.GetLocalizedString(); } }
        public override string calibrateControllerButtonLabel { get { return _calibrateControllerButtonLabel.GetLocalizedString(); } }
        public override string assignControllerButtonLabel { get { return _assignControllerButtonLabel.GetLocalizedString(); } }
        public override string inputBehaviorSettingsButtonLabel { get { return _inputBehaviorSettingsButtonLabel.GetLocalizedString(); } }
        public override string doneButtonLabel { get { return _doneButtonLabel.GetLocalizedString(); } }
        public override string restoreDefaultsButtonLabel { get { return _restoreDefaultsButtonLabel.GetLocalizedString(); } }


        public override string controllerSettingsGroupLabel { get { return _controllerSettingsGroupLabel.GetLocalizedString(); } }
        public override string playersGroupLabel { get { return _playersGroupLabel.GetLocalizedString(); } }
        public override string assignedControllersGroupLabel { get { return _assignedControllersGroupLabel.GetLocalizedString(); } }
        public override string settingsGroupLabel { get { return _settingsGroupLabel.GetLocalizedString(); } }
        public override string mapCategoriesGroupLabel { get { return _mapCategoriesGroupLabel.GetLocalizedString(); } }


        /// <summary>
        /// The choice is made on every read, from Rewired's current player count. A count of 0 or 1
        /// gives the single-player text; for example, 2 players gives
        /// _restoreDefaultsWindowMessage_multiPlayer.
        /// </summary>
        public override string restoreDefaultsWindowMessage {
            get {
                if(Rewired.ReInput.players.playerCount <= 1) {
                    return _restoreDefaultsDescription.GetLocalizedString();
                }
                else {
                    return _restoreDefaultsWindowMessage_multiPlayer.GetLocalizedString();
                }
            }
        }

        public override string calibrateWindow_deadZoneSliderLabel { get { return _calibrateWindow_deadZoneSliderLabel.GetLocalizedString(); } }
        public override string calibrateWindow_zeroSliderLabel { get { return _calibrateWindow_zeroSliderLabel.GetLocalizedString(); } }
        public override string calibrateWindow_sensitivitySliderLabel { get { return _calibrateWindow_sensitivitySliderLabel.GetLocalizedString(); } }
        public override string calibrateWindow_invertToggleLabel { get { return _calibrateWindow_invertToggleLabel.GetLocalizedString(); } }
        public override string calibrateWindow_calibrateButtonLabel { get { return _calibrateWindow_calibrateButtonLabel.GetLocalizedString(); } }

        /// <summary>
        /// The localized text is the format pattern. If a translation refers to a placeholder index
        /// beyond the arguments passed here, string.Format throws a FormatException.
        /// </summary>
        public override string GetControllerAssignmentConflictWindowMessage(string joystickName, string otherPlayerName, string currentPlayerName) { return string.Format(_controllerAssignmentConflictWindowMessage.GetLocalizedString(), joystickName, otherPlayerName, currentPlayerName); }
        public override string GetJoystickElementAssignmentPollingWindowMessage(string actionName) { return string.Format(_joystickElementAssignmentPollingWindowMessage.GetLocalizedString(), actionName); }
        public override string GetJoystickElementAssignmentPollingWindowMessage_FullAxisFieldOnly(string actionName) { return string.Format(_joystickElementAssignmentPollingWindowMessage_fullAxisFieldOnly.GetLocalizedString(), actionName); }
        public override string GetKeyboardElementAssignmentPollingWindowMessage(string actionName) { return string.Format(_keyboardElementAssignmentPollingWindowMessage.GetLocalizedString(), actionName); }
        public override string GetMouseElementAssignmentPollingWindowMessage(string actionName) { return string.Format(_mouseElementAssignmentPollingWindowMessage.GetLocalizedString(), actionName); }
        public override string GetMouseElementAssignmentPollingWindowMessage_FullAxisFieldOnly(string actionName) { return string.Format(_mouseElementAssignmentPollingWindowMessage_fullAxisFieldOnly.GetLocalizedString(), actionName); }
        public override string GetElementAlreadyInUseBlocked(string elementName) { return string.Format(_elementAlreadyInUseBlocked.GetLocalizedString(), elementName); }

        /// <summary>
        /// The allowConflicts flag only selects between two patterns. Both take the element name as
        /// {0}.
        /// </summary>
        public override string GetElementAlreadyInUseCanReplace(string elementName, bool allowConflicts) {
            if(!allowConflicts) return string.Format(_elementAlreadyInUseCanReplace.GetLocalizedString(), elementName);
            else return string.Format(_elementAlreadyInUseCanReplace_conflictAllowed.GetLocalizedString(), elementName);
        }

        /// <summary>
        /// Other player is {0} and this player is {1}, matching the tooltip on
        /// _mouseAssignmentConflictWindowMessage.
        /// </summary>
        public override string GetMouseAssignmentConflictWindowMessage(string otherPlayerName, string thisPlayerName) { return string.Format(_mouseAssignmentConflictWindowMessage.GetLocalizedString(), otherPlayerName, thisPlayerName); }
        public override string GetCalibrateAxisStep1WindowMessage(string axisName) { return string.Format(_calibrateAxisStep1WindowMessage.GetLocalizedString(), axisName); }
        public override string GetCalibrateAxisStep2WindowMessage(string axisName) { return string.Format(_calibrateAxisStep2WindowMessage.GetLocalizedString(), axisName); }


        #endregion

        #region Rewired Member IDs

        /// <summary>
        /// Returns the player's descriptiveName straight from Rewired, without passing it through
        /// GetLocalizedString. An id Rewired does not know throws ArgumentException.
        /// </summary>
        public override string GetPlayerName(int playerId) {
            var player = Rewired.ReInput.players.GetPlayer(playerId);
            if(player == null) throw new System.ArgumentException("Invalid player id: " + playerId);

            return player.descriptiveName;
        }

        /// <summary>
        /// Returns the controller's own name as Rewired reports it. A null controller throws
        /// ArgumentNullException.
        /// </summary>
        public override string GetControllerName(Rewired.Controller controller) {
            if(controller == null) throw new System.ArgumentNullException("controller");

            return controller.name;
        }

        /// <summary>
        /// Dispatches on the controller type of the map that owns the binding. Keyboard bindings
        /// are named from their key code and modifiers; every other controller type is named from
        /// its element identifier and axis range.
        /// </summary>
        public override string GetElementIdentifierName(Rewired.ActionElementMap actionElementMap) {
            if(actionElementMap == null) throw new System.ArgumentNullException("actionElementMap");

            // Handle keyboard keys
            if(actionElementMap.controllerMap.controllerType == Rewired.ControllerType.Keyboard) {
                // Keyboard bindings carry a keyCode and modifier flags instead of a meaningful
                // element identifier, so they use the KeyCode overload.
                return GetElementIdentifierName(actionElementMap.keyCode, actionElementMap.modifierKeyFlags);
            } else {
                // Mouse, joystick and custom controllers resolve through the controller's element
                // identifier, keeping the axis range so an axis half can get its own name.
                return GetElementIdentifierName(actionElementMap.controllerMap.controller, actionElementMap.elementIdentifierId, actionElementMap.axisRange);
            }
        }

        /// <summary>
        /// Requires both a controller and an element identifier that the controller recognizes, and
        /// throws otherwise. A recognized identifier without a matching element yields an empty
        /// string instead of an exception.
        /// </summary>
        public override string GetElementIdentifierName(Rewired.Controller controller, int elementIdentifierId, Rewired.AxisRange axisRange) {
            if(controller == null) throw new System.ArgumentNullException("controller");

            Rewired.ControllerElementIdentifier elementIdentifier = controller.GetElementIdentifierById(elementIdentifierId);
            if(elementIdentifier == null) throw new System.ArgumentException("Invalid element identifier id: " + elementIdentifierId);

            var element = controller.GetElementById(elementIdentifierId);
            if(element == null) return string.Empty;

            // Only axes use the axis range, through GetDisplayName. Buttons and every other
            // element type fall back to the identifier's plain name.
            switch(element.type) {
                case Rewired.ControllerElementType.Axis:
                    return elementIdentifier.GetDisplayName(element.type, axisRange);
                case Rewired.ControllerElementType.Button:
                    return elementIdentifier.name;
            }
            return elementIdentifier.name;
        }

        /// <summary>
        /// With modifiers, the result is the modifier text, then the separator, then Rewired's key
        /// name. For example, Control alone with the default labels gives "Control + " followed by
        /// the key name. Without modifiers, only the key name is returned.
        /// </summary>
        public override string GetElementIdentifierName(KeyCode keyCode, Rewired.ModifierKeyFlags modifierKeyFlags) {
            if(modifierKeyFlags != Rewired.ModifierKeyFlags.None) {
                return string.Format("{0}{1}{2}", ModifierKeyFlagsToString(modifierKeyFlags), _modifierKeys.separator, Rewired.Keyboard.GetKeyName(keyCode));
            } else {
                return Rewired.Keyboard.GetKeyName(keyCode);
            }
        }

        /// <summary>
        /// The Rewired action's internal name, not its descriptiveName, is used as the lookup key
        /// for the game's localization. Unknown ids throw ArgumentException.
        /// </summary>
        public override string GetActionName(int actionId) {
            Rewired.InputAction action;
            action = Rewired.ReInput.mapping.GetAction(actionId);
            if(action == null) throw new System.ArgumentException("Invalid action id: " + actionId);

            // The key passes through the remapping in GetLocalizedString before reaching
            // LocalizationManager.
            return GetLocalizedString(action.name);
        }

        /// <summary>
        /// Positive and Negative ranges prefer the action's per-direction descriptive names, which
        /// are localized. Full always uses descriptiveName, without localization.
        /// </summary>
        public override string GetActionName(int actionId, Rewired.AxisRange axisRange) {
            Rewired.InputAction action;
            action = Rewired.ReInput.mapping.GetAction(actionId);
            if(action == null) throw new System.ArgumentException("Invalid action id: " + actionId);

            // For example, with descriptiveName "Move" and an empty positiveDescriptiveName,
            // Positive returns "Move +". When positiveDescriptiveName is set, it is sent through
            // GetLocalizedString instead.
            switch(axisRange) {
                case Rewired.AxisRange.Full:
                    return action.descriptiveName;
                case Rewired.AxisRange.Positive:
                    if(string.IsNullOrEmpty(action.positiveDescriptiveName)) {
                        return action.descriptiveName + " +";
                    }

                    return GetLocalizedString(action.positiveDescriptiveName);
                case Rewired.AxisRange.Negative:
                    if(string.IsNullOrEmpty(action.negativeDescriptiveName)) {
                        return action.descriptiveName + " -";
                    }

                    return GetLocalizedString(action.negativeDescriptiveName);
            }
            // Reached only for an AxisRange value that none of the three cases handle.
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Changed to not use Rewired's TableReference but rather our own.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private string GetLocalizedString(string key) {
            // Five action names are replaced with different keys before lookup; for example, "Map"
            // becomes "MapButton_N". Any other key reaches LocalizationManager unchanged.
            if(key == "DicePool") key = "OwnedDice_N";
            else if(key == "Discard") key = "Void_N";
            else if(key == "CorruptionMeter") key = "CorruptionMeterButton_N";
            else if(key == "EndTurn") key = "EndTurn_N";
            else if(key == "Map") key = "MapButton_N";

            // Resolution goes through the game's LocalizationManager singleton rather than a
            // Rewired table. That manager must exist whenever action names are requested.
            return ReferenceSingleton<LocalizationManager>.Instance.GetLocalizedString(key);
        }

        /// <summary>
        /// Returns the map category's descriptiveName unlocalized. An unknown id throws
        /// ArgumentException.
        /// </summary>
        public override string GetMapCategoryName(int id) {
            Rewired.InputMapCategory cat = Rewired.ReInput.mapping.GetMapCategory(id);
            if(cat == null) throw new System.ArgumentException("Invalid map category id: " + id);

            return cat.descriptiveName;
        }

        /// <summary>
        /// Same pattern as GetMapCategoryName, applied to action categories.
        /// </summary>
        public override string GetActionCategoryName(int id) {
            Rewired.InputCategory cat = Rewired.ReInput.mapping.GetActionCategory(id);
            if(cat == null) throw new System.ArgumentException("Invalid action category id: " + id);

            return cat.descriptiveName;
        }

        /// <summary>
        /// The layout id is only meaningful together with its controller type. The exception
        /// message includes both values so a failed lookup can be traced.
        /// </summary>
        public override string GetLayoutName(Rewired.ControllerType controllerType, int id) {
            Rewired.InputLayout layout = Rewired.ReInput.mapping.GetLayout(controllerType, id);
            if(layout == null) throw new System.ArgumentException("Invalid " + controllerType + " layout id: " + id);

            return layout.descriptiveName;
        }

        /// <summary>
        /// Builds the text in a fixed order: Control, Command, Alt, then Shift. A separator is
        /// inserted only between two labels, never at the start, and never when the separator is
        /// null or empty. For example, Control and Shift with the default labels give "Control +
        /// Shift".
        /// </summary>
        public override string ModifierKeyFlagsToString(Rewired.ModifierKeyFlags flags) {
            int modCount = 0;
            string str = string.Empty;

            // Control
            if(Rewired.Keyboard.ModifierKeyFlagsContain(flags, Rewired.ModifierKey.Control)) {
                // Control is always first when present, so it never needs a leading separator.
                str += _modifierKeys.control;
                modCount++;
            }

            // Command
            if(Rewired.Keyboard.ModifierKeyFlagsContain(flags, Rewired.ModifierKey.Command)) {
                // Add separator if needed
                if((modCount > 0) && !string.IsNullOrEmpty(_modifierKeys.separator)) {
                    // modCount shows whether a label has already been written, so the separator
                    // only goes between labels.
                    str += _modifierKeys.separator;
                }

                // Add modifier keycode
                str += _modifierKeys.command;
                // The counter also feeds the three-label cap checked before Shift.
                modCount++;
            }

            // Alt
            if(Rewired.Keyboard.ModifierKeyFlagsContain(flags, Rewired.ModifierKey.Alt)) {
                // Add separator if needed
                if((modCount > 0) && !string.IsNullOrEmpty(_modifierKeys.separator)) {
                    str += _modifierKeys.separator;
                }

                // Add modifier keycode
                str += _modifierKeys.alt;
                modCount++;
            }

            // Checks for maximum space available
            if(modCount >= 3) {
                // Three labels are already written, so Shift is dropped. For example, Control,
                // Command, Alt and Shift together give "Control + Command + Alt".
                return str; // we are out of space, return the string we have
            }

            // Shift
            if(Rewired.Keyboard.ModifierKeyFlagsContain(flags, Rewired.ModifierKey.Shift)) {
                // Add separator if needed
                if((modCount > 0) && !string.IsNullOrEmpty(_modifierKeys.separator)) {
                    str += _modifierKeys.separator;
                }

                // Add modifier keycode
                str += _modifierKeys.shift;
                modCount++;
            }

            // Returns an empty string when no listed modifier is set in the flags.
            return str;
        }

        /// <summary>
        /// A serializable pair so the inspector can edit lookup entries for GetCustomEntry. The
        /// parameterless constructor gives serialization a way to create instances.
        /// </summary>
        [Serializable]
        protected class CustomEntry {
            public string key;
            public string value;

            public CustomEntry() { }
            public CustomEntry(string key, string value) {
                this.key = key;
                this.value = value;
            }

            /// <summary>
            /// A null array gives an empty dictionary. Null entries, empty keys and empty values
            /// are skipped, and the first occurrence of a key wins. For example, ("A","x"),
            /// ("A","y"), ("B","") becomes {A: x}.
            /// </summary>
            public static System.Collections.Generic.Dictionary<string, string> ToDictionary(CustomEntry[] array) {
                if(array == null) return new System.Collections.Generic.Dictionary<string, string>();

                var dict = new System.Collections.Generic.Dictionary<string, string>();
                for(int i = 0; i < array.Length; i++) {
                    if(array[i] == null) continue;
                    if(string.IsNullOrEmpty(array[i].key)) continue;
                    if(string.IsNullOrEmpty(array[i].value)) continue;
                    // Skipping repeats before Add stops Dictionary.Add from throwing
                    // ArgumentException on a duplicate key.
                    if(dict.ContainsKey(array[i].key)) continue;
                    dict.Add(array[i].key, array[i].value);
                }
                return dict;
            }
        }

        /// <summary>
        /// Serializable so the labels can be edited in the inspector. The field initializers supply
        /// the defaults a newly created asset starts with.
        /// </summary>
        [Serializable]
        protected class ModifierKeys {
            public string control = "Control"; // Shown as "Control[separator]A"
            public string alt = "Alt"; // Shown as "Alt[separator]A"
            public string shift = "Shift"; // Shown as "Shift[separator]A"
            public string command = "Command"; // Shown as "Command[separator]A" (OS X only)
            /// <summary>
            /// Placed between modifier labels and before the key name. An empty separator joins the
            /// labels directly, for example "ControlShift".
            /// </summary>
            public string separator = " + ";

            public ModifierKeys() { }
        }

        #endregion
    }
}
