// Stand-in for Rewired's mapping data (namespace Rewired): actions, categories, layouts and controller maps that bind controller elements to actions.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public class InputAction
    {
        public int id;
        public string name;
        public string descriptiveName;
        public string positiveDescriptiveName;
        public string negativeDescriptiveName;
        public int categoryId;

        public InputAction(int id, string name, int categoryId = 0)
        {
            this.id = id;
            this.name = name;
            descriptiveName = name;
            this.categoryId = categoryId;
        }
    }

    public class InputCategory
    {
        public int id;
        public string name;
        public string descriptiveName;

        public InputCategory(int id, string name)
        {
            this.id = id;
            this.name = name;
            descriptiveName = name;
        }
    }

    public sealed class InputMapCategory : InputCategory
    {
        public InputMapCategory(int id, string name) : base(id, name) { }
    }

    public sealed class InputLayout
    {
        public int id;
        public string name;
        public string descriptiveName;
        public ControllerType controllerType;

        public InputLayout(int id, string name, ControllerType controllerType)
        {
            this.id = id;
            this.name = name;
            descriptiveName = name;
            this.controllerType = controllerType;
        }
    }

    public class ActionElementMap
    {
        public int id { get; internal set; }
        public ControllerMap controllerMap { get; internal set; }
        public int actionId;
        public string actionDescriptiveName;
        public ControllerElementType elementType;
        public int elementIdentifierId;
        public string elementIdentifierName;
        public AxisRange axisRange;
        public KeyboardKeyCode keyboardKeyCode;
        public ModifierKeyFlags modifierKeyFlags;
        public bool enabled = true;

        public KeyCode keyCode => (KeyCode)(int)keyboardKeyCode;
    }

    public class ControllerMap
    {
        static int nextElementMapId;

        public Controller controller { get; }
        public int categoryId { get; }
        public int layoutId { get; }
        public bool enabled = true;

        readonly List<ActionElementMap> elementMaps = new List<ActionElementMap>();

        public ControllerMap(Controller controller, int categoryId, int layoutId)
        {
            this.controller = controller;
            this.categoryId = categoryId;
            this.layoutId = layoutId;
        }

        public ControllerType controllerType => controller.type;
        public int controllerId => controller.id;
        public Guid hardwareGuid => controller.hardwareTypeGuid;

        public IList<ActionElementMap> ButtonMaps => elementMaps.Where(m => m.elementType == ControllerElementType.Button).ToList();

        public IList<ActionElementMap> GetElementMaps() => elementMaps.ToList();

        public ActionElementMap GetElementMap(int elementMapId) => elementMaps.Find(m => m.id == elementMapId);

        // Map set-up for the start or a test, and the remap a rebinding makes: the map takes the binding and gives it an id.
        public ActionElementMap AddElementMap(ActionElementMap elementMap)
        {
            elementMap.id = nextElementMapId++;
            elementMap.controllerMap = this;
            elementMaps.Add(elementMap);
            return elementMap;
        }

        public void ClearElementMaps() => elementMaps.Clear();
    }

    public sealed class KeyboardMap : ControllerMap
    {
        public KeyboardMap(Keyboard keyboard, int categoryId, int layoutId) : base(keyboard, categoryId, layoutId) { }
    }

    public sealed class JoystickMap : ControllerMap
    {
        public JoystickMap(Joystick joystick, int categoryId, int layoutId) : base(joystick, categoryId, layoutId) { }
    }
}
