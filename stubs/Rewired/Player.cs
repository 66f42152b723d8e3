// Stand-in for Rewired's Player (namespace Rewired): reads action states that the start or a test sets with SetButton/SetAxis; a change shows from the next frame on.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public class Player
    {
        public int id { get; }
        public string name { get; }
        public string descriptiveName { get; }
        public ControllerHelper controllers { get; } = new ControllerHelper();

        readonly Dictionary<int, ActionState> states = new Dictionary<int, ActionState>();
        readonly List<Action<InputActionEventData>> inputEventDelegates = new List<Action<InputActionEventData>>();

        public Player(int id, string name)
        {
            this.id = id;
            this.name = name;
            descriptiveName = name;
        }

        class ActionState
        {
            public float previous, current;
            public int changeFrame;
            public Controller source;

            public float Value => Time.frameCount >= changeFrame ? current : previous;
            public bool ChangedThisFrame => Time.frameCount == changeFrame;
        }

        // Device input for the start or a test: presses or releases an action's button from the given controller (the keyboard by default).
        public void SetButton(int actionId, bool pressed, Controller source = null) => SetAxis(actionId, pressed ? 1f : 0f, source);

        public void SetAxis(int actionId, float value, Controller source = null)
        {
            if (!states.TryGetValue(actionId, out ActionState state)) states[actionId] = state = new ActionState();
            state.previous = state.Value;
            state.current = value;
            state.changeFrame = Time.frameCount + 1;
            state.source = source ?? controllers.Keyboard;
            controllers.lastActiveController = state.source;
            ReInput.WatchFrames();
        }

        float Value(int actionId) => states.TryGetValue(actionId, out ActionState s) ? s.Value : 0f;

        public bool GetButton(int actionId) => Value(actionId) != 0f;

        public bool GetButtonDown(int actionId)
            => states.TryGetValue(actionId, out ActionState s) && s.ChangedThisFrame && s.current != 0f && s.previous == 0f;

        public bool GetButtonUp(int actionId)
            => states.TryGetValue(actionId, out ActionState s) && s.ChangedThisFrame && s.current == 0f && s.previous != 0f;

        // No repeat timer: an action repeats on the frame it is pressed.
        public bool GetButtonRepeating(int actionId) => GetButtonDown(actionId);

        public bool GetAnyButtonUp() => states.Keys.Any(GetButtonUp);

        public float GetAxis(int actionId) => Value(actionId);

        /// <summary>
        /// The updateLoop argument is ignored here: each callback runs from the engine's frame
        /// loop, whereas Rewired calls it only in the update loop that argument names.
        /// </summary>
        public void AddInputEventDelegate(Action<InputActionEventData> callback, UpdateLoopType updateLoop)
        {
            inputEventDelegates.Add(callback);
        }

        public void RemoveInputEventDelegate(Action<InputActionEventData> callback)
        {
            inputEventDelegates.Remove(callback);
        }

        // Once a frame: the input events of the actions whose state changed this frame.
        internal void RaiseInputEvents()
        {
            foreach (KeyValuePair<int, ActionState> pair in states.ToList())
            {
                if (!pair.Value.ChangedThisFrame) continue;
                InputActionEventData data = new InputActionEventData(this, pair.Key, pair.Value.source);
                foreach (Action<InputActionEventData> callback in inputEventDelegates.ToList()) callback(data);
            }
        }

        public sealed class ControllerHelper
        {
            readonly List<Joystick> joysticks = new List<Joystick>();

            internal Controller lastActiveController;

            public MapHelper maps { get; } = new MapHelper();
            public Keyboard Keyboard => ReInput.keyboard;
            public Mouse Mouse => ReInput.mouse;
            public IList<Joystick> Joysticks => joysticks.ToList();
            public int joystickCount => joysticks.Count;

            public Controller GetLastActiveController() => lastActiveController;

            internal void AddJoystick(Joystick joystick) => joysticks.Add(joystick);

            internal void RemoveJoystick(Joystick joystick)
            {
                joysticks.Remove(joystick);
                if (lastActiveController == joystick) lastActiveController = null;
            }

            public sealed class MapHelper
            {
                readonly List<ControllerMap> mapList = new List<ControllerMap>();

                // Map set-up for the start or a test.
                public void AddMap(ControllerMap map) => mapList.Add(map);

                public IList<ControllerMap> GetAllMaps() => mapList.ToList();

                public IList<ControllerMap> GetMaps(ControllerType controllerType, int controllerId)
                    => mapList.Where(m => m.controllerType == controllerType && m.controllerId == controllerId).ToList();

                public ControllerMap GetMap(ControllerType controllerType, int controllerId, int categoryId, int layoutId)
                    => mapList.Find(m => m.controllerType == controllerType && m.controllerId == controllerId
                                         && m.categoryId == categoryId && m.layoutId == layoutId);

                public ActionElementMap GetFirstElementMapWithAction(Controller controller, int actionId, bool skipDisabledMaps)
                {
                    foreach (ControllerMap map in mapList)
                    {
                        if (map.controller != controller || skipDisabledMaps && !map.enabled) continue;
                        foreach (ActionElementMap elementMap in map.GetElementMaps())
                            if (elementMap.actionId == actionId) return elementMap;
                    }
                    return null;
                }
            }
        }
    }

    public struct InputActionEventData
    {
        readonly Player player;
        readonly Controller source;

        public int actionId { get; }

        internal InputActionEventData(Player player, int actionId, Controller source)
        {
            this.player = player;
            this.actionId = actionId;
            this.source = source;
        }

        public bool GetButtonUp() => player.GetButtonUp(actionId);

        public bool IsCurrentInputSource(ControllerType controllerType) => source != null && source.type == controllerType;

        public IList<InputActionSourceData> GetCurrentInputSources()
            => new List<InputActionSourceData> { new InputActionSourceData(source) };
    }

    public struct InputActionSourceData
    {
        public Controller controller { get; }

        public InputActionSourceData(Controller controller)
        {
            this.controller = controller;
        }
    }
}
