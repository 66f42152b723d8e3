// Stand-in for Rewired's ReInput (namespace Rewired): the players, the mapping data the start or a test sets up, controller connection events, and a user data store that saves the maps to a file under persistentDataPath and puts a controller's saved maps back when it connects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        internal static Keyboard keyboard = new Keyboard();
        internal static Mouse mouse = new Mouse();

        public static PlayerHelper players { get; private set; } = new PlayerHelper();
        public static MappingHelper mapping { get; private set; } = new MappingHelper();
        public static UserDataStore userDataStore { get; private set; } = new UserDataStore();

        // A fresh start of the program: no button down, no device, no subscriber, the mapping as the asset loads it.
        static ReInput() => EngineLoop.Resetting += () =>
        {
            keyboard = new Keyboard();
            mouse = new Mouse();
            players = new PlayerHelper();
            mapping = new MappingHelper();
            userDataStore = new UserDataStore();
            ControllerConnectedEvent = null;
            ControllerPreDisconnectEvent = null;
            ControllerDisconnectedEvent = null;
        };

        public static event Action<ControllerStatusChangedEventArgs> ControllerConnectedEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerPreDisconnectEvent;
        public static event Action<ControllerStatusChangedEventArgs> ControllerDisconnectedEvent;

        // Device events for the start or a test: a joystick is plugged in (and given to the first player) or pulled out.
        public static void ConnectJoystick(Joystick joystick)
        {
            players.Players[0].controllers.AddJoystick(joystick);
            ControllerConnectedEvent?.Invoke(new ControllerStatusChangedEventArgs(joystick));
        }

        public static void DisconnectJoystick(Joystick joystick)
        {
            ControllerStatusChangedEventArgs args = new ControllerStatusChangedEventArgs(joystick);
            ControllerPreDisconnectEvent?.Invoke(args);
            foreach (Player player in players.Players) player.controllers.RemoveJoystick(joystick);
            ControllerDisconnectedEvent?.Invoke(args);
        }

        // Input events are raised from the engine's frame loop; subscribing again after EngineLoop.Reset is harmless.
        internal static void WatchFrames()
        {
            EngineLoop.OnFrame -= RaiseInputEvents;
            EngineLoop.OnFrame += RaiseInputEvents;
        }

        static void RaiseInputEvents()
        {
            foreach (Player player in players.Players) player.RaiseInputEvents();
        }

        public sealed class PlayerHelper
        {
            readonly List<Player> playerList = new List<Player> { new Player(0, "Player0") };

            public IList<Player> Players => playerList.ToList();
            public int playerCount => playerList.Count;

            public Player GetPlayer(int playerId) => playerList.Find(p => p.id == playerId);
        }

        // The data an Input Manager asset holds; the start or a test fills the lists.
        public sealed class MappingHelper
        {
            public readonly List<InputAction> Actions = new List<InputAction>();
            public readonly List<InputCategory> ActionCategories = new List<InputCategory>();
            public readonly List<InputMapCategory> MapCategories = new List<InputMapCategory>();
            public readonly List<InputLayout> Layouts = new List<InputLayout>();

            public InputAction GetAction(int actionId) => Actions.Find(a => a.id == actionId);
            public InputAction GetAction(string actionName) => Actions.Find(a => a.name == actionName);
            public InputCategory GetActionCategory(int categoryId) => ActionCategories.Find(c => c.id == categoryId);
            public InputMapCategory GetMapCategory(int categoryId) => MapCategories.Find(c => c.id == categoryId);

            public InputLayout GetLayout(ControllerType controllerType, int layoutId)
                => Layouts.Find(l => l.controllerType == controllerType && l.id == layoutId);

            public IEnumerable<InputLayout> MapLayouts(ControllerType controllerType)
                => Layouts.Where(l => l.controllerType == controllerType).ToList();
        }
    }

    // Saves every player's bindings to a JSON file under persistentDataPath and puts them back on Load. From the first Load
    // (Rewired's start-up) on, it also puts back a controller's saved bindings when it connects: its handler comes after the
    // start's, which makes the controller's map, and before the project's.
    public class UserDataStore
    {
        bool watchingConnections;

        public static string FilePath => Path.Combine(Application.persistentDataPath, "RewiredUserData.json");

        class Binding
        {
            public int actionId;
            public string actionDescriptiveName;
            public ControllerElementType elementType;
            public int elementIdentifierId;
            public string elementIdentifierName;
            public AxisRange axisRange;
            public KeyboardKeyCode keyboardKeyCode;
            public ModifierKeyFlags modifierKeyFlags;
            public bool enabled;
        }

        static string Key(Player player, ControllerMap map)
            => $"{player.id}/{map.controllerType}/{map.hardwareGuid}/{map.categoryId}/{map.layoutId}";

        public void Save()
        {
            Dictionary<string, List<Binding>> data = new Dictionary<string, List<Binding>>();
            foreach (Player player in ReInput.players.Players)
                foreach (ControllerMap map in player.controllers.maps.GetAllMaps())
                    data[Key(player, map)] = map.GetElementMaps().Select(m => new Binding
                    {
                        actionId = m.actionId, actionDescriptiveName = m.actionDescriptiveName, elementType = m.elementType,
                        elementIdentifierId = m.elementIdentifierId, elementIdentifierName = m.elementIdentifierName,
                        axisRange = m.axisRange, keyboardKeyCode = m.keyboardKeyCode, modifierKeyFlags = m.modifierKeyFlags, enabled = m.enabled,
                    }).ToList();
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(data, Formatting.Indented));
        }

        public void Load() => Load(null);

        void Load(Controller controller)
        {
            if (!watchingConnections) ReInput.ControllerConnectedEvent += args => Load(args.controller);
            watchingConnections = true;
            if (!File.Exists(FilePath)) return;
            Dictionary<string, List<Binding>> data = JsonConvert.DeserializeObject<Dictionary<string, List<Binding>>>(File.ReadAllText(FilePath));
            foreach (Player player in ReInput.players.Players)
                foreach (ControllerMap map in player.controllers.maps.GetAllMaps())
                {
                    if (controller != null && map.controller != controller || !data.TryGetValue(Key(player, map), out List<Binding> bindings)) continue;
                    map.ClearElementMaps();
                    foreach (Binding b in bindings)
                        map.AddElementMap(new ActionElementMap
                        {
                            actionId = b.actionId, actionDescriptiveName = b.actionDescriptiveName, elementType = b.elementType,
                            elementIdentifierId = b.elementIdentifierId, elementIdentifierName = b.elementIdentifierName,
                            axisRange = b.axisRange, keyboardKeyCode = b.keyboardKeyCode, modifierKeyFlags = b.modifierKeyFlags, enabled = b.enabled,
                        });
                }
        }
    }
}
