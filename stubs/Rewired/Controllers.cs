// Stand-in for Rewired's controllers (namespace Rewired): keyboard, mouse and joysticks as plain devices; nothing is pressed unless a test or the start presses it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class Controller
    {
        public int id { get; }
        public string name { get; }
        public ControllerType type { get; }
        public Guid hardwareTypeGuid { get; }

        readonly List<Element> elements = new List<Element>();

        public Controller(int id, string name, ControllerType type, Guid hardwareTypeGuid)
        {
            this.id = id;
            this.name = name;
            this.type = type;
            this.hardwareTypeGuid = hardwareTypeGuid;
        }

        // Device set-up for the start or a test: declares one button or axis of the controller.
        public void AddElement(int elementIdentifierId, string elementName, ControllerElementType elementType)
        {
            elements.Add(new Element(new ControllerElementIdentifier(elementIdentifierId, elementName), elementType));
        }

        public ControllerElementIdentifier GetElementIdentifierById(int elementIdentifierId)
            => GetElementById(elementIdentifierId)?.elementIdentifier;

        public Element GetElementById(int elementIdentifierId)
            => elements.Find(e => e.elementIdentifier.id == elementIdentifierId);

        public override string ToString() => name;

        public class Element
        {
            public ControllerElementIdentifier elementIdentifier { get; }
            public ControllerElementType type { get; }

            public Element(ControllerElementIdentifier elementIdentifier, ControllerElementType type)
            {
                this.elementIdentifier = elementIdentifier;
                this.type = type;
            }
        }
    }

    public sealed class Keyboard : Controller
    {
        public Keyboard() : base(0, "Keyboard", ControllerType.Keyboard, Guid.Empty) { }

        public static string GetKeyName(KeyCode keyCode) => keyCode.ToString();

        public static bool ModifierKeyFlagsContain(ModifierKeyFlags flags, ModifierKey key)
        {
            switch (key)
            {
                case ModifierKey.Control: return (flags & ModifierKeyFlags.Control) != 0;
                case ModifierKey.Alt: return (flags & ModifierKeyFlags.Alt) != 0;
                case ModifierKey.Shift: return (flags & ModifierKeyFlags.Shift) != 0;
                case ModifierKey.Command: return (flags & ModifierKeyFlags.Command) != 0;
                default: return false;
            }
        }
    }

    public sealed class Mouse : Controller
    {
        readonly HashSet<int> pressedButtons = new HashSet<int>();

        public Mouse() : base(0, "Mouse", ControllerType.Mouse, Guid.Empty) { }

        // Device input for the start or a test.
        public void SetButton(int button, bool pressed)
        {
            if (pressed) pressedButtons.Add(button);
            else pressedButtons.Remove(button);
        }

        /// <summary>
        /// True only while a button set with SetButton is held; Rewired reads the device itself.
        /// </summary>
        public bool GetAnyButton() => pressedButtons.Count > 0;
    }

    public sealed class Joystick : Controller
    {
        public Joystick(int id, string name, Guid hardwareTypeGuid) : base(id, name, ControllerType.Joystick, hardwareTypeGuid) { }
    }

    public sealed class ControllerElementIdentifier
    {
        public int id { get; }
        public string name { get; }

        public ControllerElementIdentifier(int id, string name)
        {
            this.id = id;
            this.name = name;
        }

        public string GetDisplayName(ControllerElementType elementType, AxisRange axisRange)
        {
            // Rewired names the halves of an axis by the identifier's own positive and negative
            // names; this stub appends a sign instead, so "Left Stick X" with AxisRange.Positive
            // gives "Left Stick X +", while a button or a full axis keeps its plain name.
            if (elementType != ControllerElementType.Axis || axisRange == AxisRange.Full) return name;
            return name + (axisRange == AxisRange.Positive ? " +" : " -");
        }
    }

    public sealed class ControllerStatusChangedEventArgs : EventArgs
    {
        public Controller controller { get; }

        public ControllerStatusChangedEventArgs(Controller controller)
        {
            this.controller = controller;
        }
    }

    public interface IControllerTemplate
    {
    }

    public interface IControllerTemplateAxis
    {
    }
}
