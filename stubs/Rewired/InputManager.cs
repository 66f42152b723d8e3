// Stand-in for Rewired's Input Manager component and its data (Rewired, Rewired.Data.Mapping, Rewired.Dev): the scene object that holds the editor-made joystick maps.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public class InputManager : MonoBehaviour
    {
        public UserData userData = new UserData();
    }

    public class UserData
    {
        public readonly List<ControllerMap_Editor> joystickMaps = new List<ControllerMap_Editor>();

        public ControllerMap_Editor GetJoystickMap(int categoryId, Guid joystickGuid, int layoutId)
            => joystickMaps.Find(m => m.categoryId == categoryId && m.hardwareGuid == joystickGuid && m.layoutId == layoutId);
    }

    public class ControllerMap_Editor
    {
        public int categoryId;
        public int layoutId;
        public Guid hardwareGuid;
        public readonly List<ActionElementMap> ActionElementMaps = new List<ActionElementMap>();
    }
}

namespace Rewired.Data.Mapping
{
    public class HardwareJoystickMap : ScriptableObject
    {
        public Guid Guid { get; set; }
    }
}

namespace Rewired.Dev
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionIdFieldInfoAttribute : Attribute
    {
        public string categoryName;
        public string friendlyName;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class PlayerIdFieldInfoAttribute : Attribute
    {
        public string friendlyName;
    }
}
