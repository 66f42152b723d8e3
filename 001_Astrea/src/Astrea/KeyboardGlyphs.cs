/*
 * Maps keyboard keys to sprite glyphs, so UI can show the key bound to an input action. A caller
 * passes a Rewired ActionElementMap to the public GetGlyph. Non-keyboard bindings return null at
 * once, and keyboard bindings are looked up by key code in a serialized list. The list starts with
 * one entry per listed KeyboardKeyCode and an empty sprite, so a designer only has to assign a
 * sprite to each entry. A key with no entry, or with an entry whose sprite was never set, gives
 * null, and callers must handle a missing glyph.
 */
using Rewired;
using UnityEngine;
using System.Collections.Generic;

namespace Astrea
{
    /// <summary>
    /// Creates an asset from the Data/Input menu, so glyph sets live as project assets that
    /// different components can share.
    /// </summary>
    [CreateAssetMenu(fileName = "KeyboardGlyphs", menuName = "Data/Input/KeyboardGlyphs")]
    public class KeyboardGlyphs : ScriptableObject
    {
        /// <summary>
        /// The initializer builds the default entries for a newly created asset, one for each key
        /// code listed below, in this order. Glyph sprites stay null until assigned in the
        /// inspector, and entries can be added, removed or reordered there afterwards.
        /// </summary>
        [SerializeField] private List<KeyGlyphEntry> keys = new List<KeyGlyphEntry>()
        {
            new KeyGlyphEntry(KeyboardKeyCode.Backspace),
            new KeyGlyphEntry(KeyboardKeyCode.Tab),
            new KeyGlyphEntry(KeyboardKeyCode.Clear),
            new KeyGlyphEntry(KeyboardKeyCode.Return),
            new KeyGlyphEntry(KeyboardKeyCode.Pause),
            new KeyGlyphEntry(KeyboardKeyCode.Escape),
            new KeyGlyphEntry(KeyboardKeyCode.Space),
            new KeyGlyphEntry(KeyboardKeyCode.Exclaim),
            new KeyGlyphEntry(KeyboardKeyCode.DoubleQuote),
            new KeyGlyphEntry(KeyboardKeyCode.Hash),
            new KeyGlyphEntry(KeyboardKeyCode.Dollar),
            new KeyGlyphEntry(KeyboardKeyCode.Ampersand),
            new KeyGlyphEntry(KeyboardKeyCode.Quote),
            new KeyGlyphEntry(KeyboardKeyCode.LeftParen),
            new KeyGlyphEntry(KeyboardKeyCode.RightParen),
            new KeyGlyphEntry(KeyboardKeyCode.Asterisk),
            new KeyGlyphEntry(KeyboardKeyCode.Plus),
            new KeyGlyphEntry(KeyboardKeyCode.Comma),
            new KeyGlyphEntry(KeyboardKeyCode.Minus),
            new KeyGlyphEntry(KeyboardKeyCode.Period),
            new KeyGlyphEntry(KeyboardKeyCode.Slash),
            new KeyGlyphEntry(KeyboardKeyCode.Alpha0),
            new KeyGlyphEntry(KeyboardKeyCode.Alpha1),
            new KeyGlyphEntry(KeyboardKeyCode.Alpha2),
            new KeyGlyphEntry(KeyboardKeyCode.Alpha3),
            new KeyGlyphEntry(KeyboardKeyCode.Alpha4),
            new KeyGlyphEntry(KeyboardKeyCode.Alpha5),
            new KeyGlyphEntry(KeyboardKeyCode.Alpha6),
            new KeyGlyphEntry(KeyboardKeyCode.Alpha7),
            new KeyGlyphEntry(KeyboardKeyCode.Alpha8),
            new KeyGlyphEntry(KeyboardKeyCode.Alpha9),
            new KeyGlyphEntry(KeyboardKeyCode.Colon),
            new KeyGlyphEntry(KeyboardKeyCode.Semicolon),
            new KeyGlyphEntry(KeyboardKeyCode.Less),
            new KeyGlyphEntry(KeyboardKeyCode.Equals),
            new KeyGlyphEntry(KeyboardKeyCode.Greater),
            new KeyGlyphEntry(KeyboardKeyCode.Question),
            new KeyGlyphEntry(KeyboardKeyCode.At),
            new KeyGlyphEntry(KeyboardKeyCode.LeftBracket),
            new KeyGlyphEntry(KeyboardKeyCode.Backslash),
            new KeyGlyphEntry(KeyboardKeyCode.RightBracket),
            new KeyGlyphEntry(KeyboardKeyCode.Caret),
            new KeyGlyphEntry(KeyboardKeyCode.Underscore),
            new KeyGlyphEntry(KeyboardKeyCode.BackQuote),
            new KeyGlyphEntry(KeyboardKeyCode.A),
            new KeyGlyphEntry(KeyboardKeyCode.B),
            new KeyGlyphEntry(KeyboardKeyCode.C),
            new KeyGlyphEntry(KeyboardKeyCode.D),
            new KeyGlyphEntry(KeyboardKeyCode.E),
            new KeyGlyphEntry(KeyboardKeyCode.F),
            new KeyGlyphEntry(KeyboardKeyCode.G),
            new KeyGlyphEntry(KeyboardKeyCode.H),
            new KeyGlyphEntry(KeyboardKeyCode.I),
            new KeyGlyphEntry(KeyboardKeyCode.J),
            new KeyGlyphEntry(KeyboardKeyCode.K),
            new KeyGlyphEntry(KeyboardKeyCode.L),
            new KeyGlyphEntry(KeyboardKeyCode.M),
            new KeyGlyphEntry(KeyboardKeyCode.N),
            new KeyGlyphEntry(KeyboardKeyCode.O),
            new KeyGlyphEntry(KeyboardKeyCode.P),
            new KeyGlyphEntry(KeyboardKeyCode.Q),
            new KeyGlyphEntry(KeyboardKeyCode.R),
            new KeyGlyphEntry(KeyboardKeyCode.S),
            new KeyGlyphEntry(KeyboardKeyCode.T),
            new KeyGlyphEntry(KeyboardKeyCode.U),
            new KeyGlyphEntry(KeyboardKeyCode.V),
            new KeyGlyphEntry(KeyboardKeyCode.W),
            new KeyGlyphEntry(KeyboardKeyCode.X),
            new KeyGlyphEntry(KeyboardKeyCode.Y),
            new KeyGlyphEntry(KeyboardKeyCode.Z),
            new KeyGlyphEntry(KeyboardKeyCode.Delete),
            new KeyGlyphEntry(KeyboardKeyCode.Keypad0),
            new KeyGlyphEntry(KeyboardKeyCode.Keypad1),
            new KeyGlyphEntry(KeyboardKeyCode.Keypad2),
            new KeyGlyphEntry(KeyboardKeyCode.Keypad3),
            new KeyGlyphEntry(KeyboardKeyCode.Keypad4),
            new KeyGlyphEntry(KeyboardKeyCode.Keypad5),
            new KeyGlyphEntry(KeyboardKeyCode.Keypad6),
            new KeyGlyphEntry(KeyboardKeyCode.Keypad7),
            new KeyGlyphEntry(KeyboardKeyCode.Keypad8),
            new KeyGlyphEntry(KeyboardKeyCode.Keypad9),
            new KeyGlyphEntry(KeyboardKeyCode.KeypadPeriod),
            new KeyGlyphEntry(KeyboardKeyCode.KeypadDivide),
            new KeyGlyphEntry(KeyboardKeyCode.KeypadMultiply),
            new KeyGlyphEntry(KeyboardKeyCode.KeypadMinus),
            new KeyGlyphEntry(KeyboardKeyCode.KeypadPlus),
            new KeyGlyphEntry(KeyboardKeyCode.KeypadEnter),
            new KeyGlyphEntry(KeyboardKeyCode.KeypadEquals),
            new KeyGlyphEntry(KeyboardKeyCode.UpArrow),
            new KeyGlyphEntry(KeyboardKeyCode.DownArrow),
            new KeyGlyphEntry(KeyboardKeyCode.RightArrow),
            new KeyGlyphEntry(KeyboardKeyCode.LeftArrow),
            new KeyGlyphEntry(KeyboardKeyCode.Insert),
            new KeyGlyphEntry(KeyboardKeyCode.Home),
            new KeyGlyphEntry(KeyboardKeyCode.End),
            new KeyGlyphEntry(KeyboardKeyCode.PageUp),
            new KeyGlyphEntry(KeyboardKeyCode.PageDown),
            new KeyGlyphEntry(KeyboardKeyCode.F1),
            new KeyGlyphEntry(KeyboardKeyCode.F2),
            new KeyGlyphEntry(KeyboardKeyCode.F3),
            new KeyGlyphEntry(KeyboardKeyCode.F4),
            new KeyGlyphEntry(KeyboardKeyCode.F5),
            new KeyGlyphEntry(KeyboardKeyCode.F6),
            new KeyGlyphEntry(KeyboardKeyCode.F7),
            new KeyGlyphEntry(KeyboardKeyCode.F8),
            new KeyGlyphEntry(KeyboardKeyCode.F9),
            new KeyGlyphEntry(KeyboardKeyCode.F10),
            new KeyGlyphEntry(KeyboardKeyCode.F11),
            new KeyGlyphEntry(KeyboardKeyCode.F12),
            new KeyGlyphEntry(KeyboardKeyCode.F13),
            new KeyGlyphEntry(KeyboardKeyCode.F14),
            new KeyGlyphEntry(KeyboardKeyCode.F15),
            new KeyGlyphEntry(KeyboardKeyCode.Numlock),
            new KeyGlyphEntry(KeyboardKeyCode.CapsLock),
            new KeyGlyphEntry(KeyboardKeyCode.ScrollLock),
            new KeyGlyphEntry(KeyboardKeyCode.RightShift),
            new KeyGlyphEntry(KeyboardKeyCode.LeftShift),
            new KeyGlyphEntry(KeyboardKeyCode.RightControl),
            new KeyGlyphEntry(KeyboardKeyCode.LeftControl),
            new KeyGlyphEntry(KeyboardKeyCode.RightAlt),
            new KeyGlyphEntry(KeyboardKeyCode.LeftAlt),
            new KeyGlyphEntry(KeyboardKeyCode.RightCommand),
            new KeyGlyphEntry(KeyboardKeyCode.LeftCommand),
            new KeyGlyphEntry(KeyboardKeyCode.LeftWindows),
            new KeyGlyphEntry(KeyboardKeyCode.RightWindows),
            new KeyGlyphEntry(KeyboardKeyCode.AltGr),
            new KeyGlyphEntry(KeyboardKeyCode.Help),
            new KeyGlyphEntry(KeyboardKeyCode.Print),
            new KeyGlyphEntry(KeyboardKeyCode.SysReq),
            new KeyGlyphEntry(KeyboardKeyCode.Break),
            new KeyGlyphEntry(KeyboardKeyCode.Menu)
        };

        /// <summary>
        /// Public entry point taking a whole binding. It returns null for controller types other
        /// than keyboard instead of trying to map them.
        /// </summary>
        public Sprite GetGlyph(ActionElementMap actionElementMap)
        {
            // A null map throws immediately, with the parameter name as the message, rather than
            // failing later on the controllerMap access.
            if (actionElementMap == null)
                throw new System.NullReferenceException("actionElementMap");

            // Only the controller type of the binding's own map is checked, so a keyboard map
            // yields a glyph lookup and a joystick or mouse map yields null.
            if (actionElementMap.controllerMap.controllerType != ControllerType.Keyboard)
                return null;

            // Passes the binding's keyboardKeyCode on to the private overload.
            return GetGlyph(actionElementMap.keyboardKeyCode);
        }

        /// <summary>
        /// Linear scan of the list in order. If two entries share a key code, the first one wins.
        /// No match gives null, and so does a matching entry whose glyph was never assigned.
        /// </summary>
        private Sprite GetGlyph(KeyboardKeyCode keyCode)
        {
            for (int i = 0; i < keys.Count; i++)
            {
                if (keys[i].keyCode == keyCode)
                    return keys[i].glyph;
            }

            return null;
        }

        /// <summary>
        /// Serializable, so the list and its sprites are stored in the asset and edited in the
        /// inspector.
        /// </summary>
        [System.Serializable]
        private class KeyGlyphEntry
        {
            /// <summary>
            /// Filled with the enum name so each list element shows a readable label, since Unity's
            /// inspector uses an element's first string field as its label.
            /// </summary>
            public string name;
            public KeyboardKeyCode keyCode;
            public Sprite glyph;

            /// <summary>
            /// Sets only the name and key code. The glyph is left null for a designer to fill in.
            /// </summary>
            public KeyGlyphEntry(KeyboardKeyCode keyCode)
            {
                name = keyCode.ToString();
                this.keyCode = keyCode;
            }
        }
    }
}
