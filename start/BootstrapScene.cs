// The Bootstrap scene's objects, as the scene file holds them: the Bootstrap, the splash canvas, Setup and the managers
// it starts, the transition canvas, localization and the analytics consent panel.
using System;
using System.Reflection;
using Astrea;
using GalreNia;
using GalreNia.Events;
using GalreNia.Variables;
using TMPro;
using UnityEngine;
using Rewired.Integration.UnityUI;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class BootstrapScene
{
    /// <summary>Locale codes in the order of LanguagesIndexes (English = 0 ... Spanish = 9).</summary>
    public static readonly string[] LocaleCodes = { "en", "pt-BR", "zh-Hans", "zh-Hant", "fr", "de", "ja", "ko", "ru", "es" };

    public const string BattleTableName = "Battle";

    public static SceneContent Build()
    {
        RunRuntimeInitializers();
        FillRewired();
        // The input flags are set by the code at run time (their asset files tick externalSet).
        SceneContent.Asset<BoolReference>("isPaused").Set("externalSet", true);
        SceneContent.Asset<BoolReference>("isJoystickBeingUsedBoolReference").Set("externalSet", true);
        SceneManager.SetSceneContent(GameScenesUtils.INTRO_CUTSCENE_NAME, () => IntroCutscene());
        SceneManager.SetSceneContent(GameScenesUtils.MAIN_MENU_NAME, () => MainMenu());
        SceneContent scene = new SceneContent();
        scene.Add<AssetsReference>();
        scene.Add<CoroutineHandler>();

        Bootstrap bootstrap = scene.Add<Bootstrap>();
        // The scene's camera, put in the main camera slot that the pad's highlight cursor places itself by.
        Camera camera = scene.Add<Camera>("Main Camera");
        scene.Track(camera.gameObject.AddComponent<AssignCamera>()).Set("cameraReference", SceneContent.Asset<CameraReference>("mainCameraReference")).Set("cam", camera);
        OnForceResolutionModifyOverlayCanvas overlay = scene.Add<OnForceResolutionModifyOverlayCanvas>("OverlayCanvas");
        scene.Track(overlay.gameObject.AddComponent<Canvas>());

        SplashTransitionCanvas splash = scene.Add<SplashTransitionCanvas>();
        splash.Set("fadeInDuration", 0.5f).Set("fadeOutDuration", 0.5f).Set("scaleDuration", 1f)
            .Set("hideColor", new Color(1f, 1f, 1f, 0f)).Set("visibleColor", Color.white)
            .Set("fromScale", Vector3.one * 0.9f).Set("toScale", Vector3.one);
        FadeCanvasGroup splashFade = scene.AddChild<FadeCanvasGroup>(splash, "SplashFade");
        scene.Track(splashFade.gameObject.AddComponent<CanvasGroup>());
        splash.Set("fadeCanvasGroup", splashFade);

        TransitionCanvas transition = scene.Add<TransitionCanvas>();
        FadeCanvasGroup transitionFade = scene.Track(transition.gameObject.AddComponent<FadeCanvasGroup>());
        scene.Track(transition.gameObject.AddComponent<CanvasGroup>());
        transition.Set("fadeCanvasGroup", transitionFade);

        scene.Add<GameInitializer>();
        scene.Add<AnalyticsManager>();
        scene.Add<BackgroundMusic>();

        GameObject settings = scene.Add<GraphicsSettings>("SettingsCanvas").gameObject;
        scene.Track(settings.AddComponent<AudioSettings>());
        CanvasAccessibility accessibility = scene.Track(settings.AddComponent<CanvasAccessibility>());
        accessibility.Set("locales", System.Array.ConvertAll(LocaleCodes, Locale.CreateLocale));

        LocalizationManager localization = scene.Add<LocalizationManager>();
        localization.Set("battleTable", new LocalizedStringTable(BattleTableName));

        AddInput(scene);
        AnalyticsAgreementPanel agreement = scene.Add<AnalyticsAgreementPanel>();
        // Its yes and no buttons, in the order the pad moves through them, each a zoomable instance with a Button.
        ZoomableInstance[] answers = { scene.AddChild<ZoomableInstance>(agreement, "YesButton"), scene.AddChild<ZoomableInstance>(agreement, "NoButton") };
        scene.Track(answers[0].gameObject.AddComponent<Button>()).onClick.AddListener(agreement.OnAgreementButtonYes);
        scene.Track(answers[1].gameObject.AddComponent<Button>()).onClick.AddListener(agreement.OnAgreementButtonNo);
        agreement.Set("zoomableInstances", answers);
        Listen(scene, "OnEnterAnalyticsAgreementPanel", agreement.OnEnterAnalyticsAgreementPanel);

        Setup setup = scene.Add<Setup>();
        setup.Set("enableGameObjectsForAgreement", new[] { agreement.gameObject })
            .Set("localizationManagerGameObject", localization.gameObject)
            .Set("loadingPrefab", GameObject.Prefab("Loading", typeof(RectTransform), typeof(TextMeshProUGUI)));
        Listen(scene, "OnExitAnalyticsAgreementPanel", setup.OnExitAnalyticsAgreementPanel);

        scene.Load();
        // Setup switches these on when their turn comes.
        localization.gameObject.SetActive(false);
        agreement.gameObject.SetActive(false);
        return scene;
    }

    /// <summary>The main menu scene, as far as the menu needs: its initializer, SFX handler, options canvas and settings, credits and debug tools.</summary>
    public static SceneContent MainMenu()
    {
        SceneContent scene = new SceneContent();
        scene.Add<CoroutineHandler>();
        AddInput(scene);
        scene.Add<MainMenuInitializer>();
        scene.Add<SFXHandler>();
        SettingsPanel settings = scene.Add<SettingsPanel>();
        // The options canvas opens the settings panel; its Start loads and applies the saved settings.
        OptionsCanvas options = scene.Add<OptionsCanvas>();
        options.Set("settingsPanel", settings).Set("optionsPanel", settings.gameObject).Set("fadeCanvasGroup", FadeOn(scene, options));
        scene.Add<CreditsCanvas>();
        // The debug tools sit on one object, which demo builds remove; their panels are saved closed.
        MainMenuDebugHandler debug = scene.Add<MainMenuDebugHandler>();
        SFXMixingDebug mixing = scene.AddChild<SFXMixingDebug>(debug, "SFXMixingDebug");
        mixing.gameObject.SetActive(false);
        GameObject playButton = GameObject.Prefab("PlaySFXButton", typeof(RectTransform), typeof(Button));
        new GameObject("Text", typeof(TextMeshProUGUI)).transform.SetParent(playButton.transform, false);
        mixing.Set("playSFXButtonPrefab", playButton);
        debug.Set("gameObjectToDestroyOnDemo", debug.gameObject).Set("sfxMixingDebugGameObject", mixing.gameObject);
        scene.Load();
        foreach (string panel in new[] { "effectsAndActionsDescriptionDebugGameObject", "runModifiersDebugGameObject" })
            ((GameObject)debug.Get(panel)).SetActive(false);
        settings.Get("canvasAccessibility").Set("locales", System.Array.ConvertAll(LocaleCodes, Locale.CreateLocale));
        DrawControlMapper((ControlMapperManager)settings.Get("canvasControls").Get("controlMapperManager"));
        // Each DropdownLocalizer sits on the dropdown it fills, one option per index the code reads: the quality levels,
        // GraphicsSettings' screen modes, GameplayHandler's battle speeds, CanvasControls' schemes (0 mouse, 1 keyboard
        // or joystick); the scheme dropdown's change calls CanvasControls.OnValueChanged.
        System.Collections.Generic.List<LocalizedString> Options(params string[] keys) =>
            new System.Collections.Generic.List<LocalizedString>(System.Array.ConvertAll(keys, key => new LocalizedString("Settings", key)));
        DropdownLocalizer Localize(Component owner, string dropdown, params string[] keys) =>
            ((TMP_Dropdown)owner.Get(dropdown)).gameObject.AddComponent<DropdownLocalizer>().Set("dropdownOptions", Options(keys));
        void Replace(Component owner, string field, DropdownLocalizer localizer)
        {
            UnityEngine.Object.Destroy(((DropdownLocalizer)owner.Get(field)).gameObject);
            owner.Set(field, localizer);
        }
        GraphicsSettings graphics = (GraphicsSettings)settings.Get("graphicsSettings");
        graphics.Set("dropdownLocalizers", new[] { Localize(graphics, "qualityDropdown", QualitySettings.names),
            Localize(graphics, "screenDropdown", ((System.Collections.Generic.List<FullScreenMode>)graphics.Get("modeOptions")).ConvertAll(m => m.ToString()).ToArray()) });
        CanvasGameplay gameplay = (CanvasGameplay)settings.Get("canvasGameplay");
        Replace(gameplay, "battleSpeedDropdownLocalizer", Localize(gameplay, "battleSpeedTMPDropdown", "Default", "Fast", "Faster", "UltraFast"));
        CanvasControls controls = (CanvasControls)settings.Get("canvasControls");
        Replace(controls, "controlsDropdownHandler", Localize(controls, "dropDownLocalizer", "Mouse", "KeyboardOrJoystick"));
        controls.Set("dropdownJoystickAndKeyboardAndMouse", Options("Mouse", "KeyboardOrJoystick")).Set("dropdownJoystickAndMouse", Options("Mouse", "Joystick"));
        ((TMP_Dropdown)controls.Get("dropDownLocalizer")).onValueChanged.AddListener(controls.OnValueChanged);
        // The audio sliders and toggles call their setters, as the settings canvas wires them.
        AudioSettings audio = (AudioSettings)settings.Get("audioSettings");
        ((Slider)audio.Get("masterSlider")).onValueChanged.AddListener(audio.SetMasterVolume);
        ((Slider)audio.Get("bgmSlider")).onValueChanged.AddListener(audio.SetBGMVolume);
        ((Slider)audio.Get("sfxSlider")).onValueChanged.AddListener(audio.SetSFXVolume);
        ((Toggle)audio.Get("masterToggle")).onValueChanged.AddListener(audio.ToggleMaster);
        ((Toggle)audio.Get("bgmToggle")).onValueChanged.AddListener(audio.ToggleBgm);
        ((Toggle)audio.Get("sfxToggle")).onValueChanged.AddListener(audio.ToggleSfx);
        return scene;
    }

    public const string IntroTextID = "IntroCutscene";
    public const int IntroPages = 3;

    /// <summary>
    /// The intro scene: its handler pages through IntroPages texts. The text's fade-out animation plays first and on its
    /// end shows the next page (NextCutsceneText); the page's fade-in animation on its end runs the page's action
    /// (InvokeAfterTextAnimationAction): after each page but the last it lets a click move on, after the last it goes to
    /// the main menu.
    /// </summary>
    public static SceneContent IntroCutscene()
    {
        SceneContent scene = new SceneContent();
        scene.Add<CoroutineHandler>();
        AddInput(scene);
        Camera camera = scene.Add<Camera>("Main Camera");
        scene.Track(camera.gameObject.AddComponent<UniversalAdditionalCameraData>());
        IntroCutsceneHandler handler = scene.Add<IntroCutsceneHandler>();
        UnityEngine.Events.UnityEvent[] actions = new UnityEngine.Events.UnityEvent[IntroPages];
        for (int i = 0; i < IntroPages; i++)
        {
            actions[i] = new UnityEngine.Events.UnityEvent();
            if (i < IntroPages - 1) actions[i].AddListener(handler.SetCanExecuteTextFade);
            else actions[i].AddListener(() => SceneContent.Asset<GameController>().GoToMainMenu());
        }
        TextMeshProUGUI text = scene.AddChild<TextMeshProUGUI>(handler, "CutsceneText");
        DG.Tweening.DOTweenAnimation fadeIn = scene.Track(text.gameObject.AddComponent<DG.Tweening.DOTweenAnimation>());
        DG.Tweening.DOTweenAnimation fadeOut = scene.Track(text.gameObject.AddComponent<DG.Tweening.DOTweenAnimation>());
        fadeIn.onComplete.AddListener(() => handler.InvokeAfterTextAnimationAction(0.5f));
        fadeOut.duration = 0.5f;
        fadeOut.autoPlay = true;
        fadeOut.onComplete.AddListener(() => handler.NextCutsceneText(0.5f));
        handler.Set("MainCamera", camera).Set("cutsceneTextID", IntroTextID).Set("afterTextAnimationAction", actions)
            .Set("setingsButtonImages", new Image[0]).Set("cutsceneText", text).Set("cutsceneTextDoTween", fadeIn)
            .Set("fadeOutCutsceneTextDoTweenAnimation", fadeOut);
        SkipButtonJoystickKeyboardGlyph skip = scene.AddChild<SkipButtonJoystickKeyboardGlyph>(handler);
        skip.Set("fadeCanvasGroup", FadeOn(scene, skip));
        scene.Load();
        return scene;
    }

    /// <summary>The event system with Rewired's input module and the InputManager, which every scene holds.</summary>
    public static InputManager AddInput(SceneContent scene)
    {
        EventSystem eventSystem = scene.Add<EventSystem>();
        eventSystem.currentInputModule = scene.Track(eventSystem.gameObject.AddComponent<RewiredStandaloneInputModule>());
        scene.StartDisabled<BaseJoystickInput>();
        scene.StartDisabled<DropdownJoystickInput>();
        scene.StartDisabled<RunstatsJoystickInput>();
        scene.StartDisabled<UpperHUDJoystickInput>();
        return scene.Add<InputManager>();
    }

    /// <summary>A fading canvas on the object of owner, as the scene's canvases carry them.</summary>
    public static FadeCanvasGroup FadeOn(SceneContent scene, Component owner)
    {
        scene.Track(owner.gameObject.AddComponent<Canvas>());
        scene.Track(owner.gameObject.AddComponent<CanvasGroup>());
        return scene.Track(owner.gameObject.AddComponent<FadeCanvasGroup>());
    }

    /// <summary>
    /// What the Rewired input manager asset holds: one action per constant of RewiredConsts.Action, the map categories of
    /// RewiredConsts.Category, player 0's keyboard map of each and the joystick map a pad gets when it connects; then
    /// Rewired's user data store puts back the bindings saved last.
    /// </summary>
    static void FillRewired()
    {
        Rewired.ReInput.mapping.Actions.Clear();
        foreach (FieldInfo field in typeof(RewiredConsts.Action).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            Rewired.InputAction action = new Rewired.InputAction((int)field.GetRawConstantValue(), field.Name);
            action.descriptiveName = field.GetCustomAttribute<Rewired.Dev.ActionIdFieldInfoAttribute>()?.friendlyName ?? field.Name;
            Rewired.ReInput.mapping.Actions.Add(action);
        }
        Rewired.ReInput.mapping.MapCategories.Add(new Rewired.InputMapCategory(RewiredConsts.Category.Default, "Default"));
        Rewired.ReInput.mapping.MapCategories.Add(new Rewired.InputMapCategory(RewiredConsts.Category.MouseWithKeyboard, "MouseWithKeyboard"));
        Rewired.Player.ControllerHelper controllers = Rewired.ReInput.players.GetPlayer(0).controllers;
        controllers.maps.AddMap(Bind(new Rewired.KeyboardMap(controllers.Keyboard, RewiredConsts.Category.Default, 0),
            (RewiredConsts.Action.MoveVertical, "MoveUp", (int)Rewired.KeyboardKeyCode.W), (RewiredConsts.Action.MoveVertical, "MoveDown", (int)Rewired.KeyboardKeyCode.S),
            (RewiredConsts.Action.MoveHorizontal, "MoveLeft", (int)Rewired.KeyboardKeyCode.A), (RewiredConsts.Action.MoveHorizontal, "MoveRight", (int)Rewired.KeyboardKeyCode.D),
            (RewiredConsts.Action.Select, "Select", (int)Rewired.KeyboardKeyCode.Space), (RewiredConsts.Action.Cancel, "Cancel", (int)Rewired.KeyboardKeyCode.Backspace),
            (RewiredConsts.Action.Start, "Start", (int)Rewired.KeyboardKeyCode.Escape)));
        controllers.maps.AddMap(Bind(new Rewired.KeyboardMap(controllers.Keyboard, RewiredConsts.Category.MouseWithKeyboard, 0),
            (RewiredConsts.Action.SettingsBack, "SettingsBack", (int)Rewired.KeyboardKeyCode.Escape), (RewiredConsts.Action.Map, "Map", (int)Rewired.KeyboardKeyCode.M)));
        Rewired.ReInput.ControllerConnectedEvent += args =>
        {
            if (args.controller is Rewired.Joystick pad)
                controllers.maps.AddMap(Bind(new Rewired.JoystickMap(pad, RewiredConsts.Category.Default, 0),
                    (RewiredConsts.Action.Select, "Select", 0), (RewiredConsts.Action.Cancel, "Cancel", 1), (RewiredConsts.Action.Start, "Start", 7)));
        };
        Rewired.ReInput.userDataStore.Load();
    }

    /// <summary>A controller map holding the given bindings: for a keyboard the element is a key code, for a pad a button id.</summary>
    static Rewired.ControllerMap Bind(Rewired.ControllerMap map, params (int action, string name, int element)[] bindings)
    {
        foreach (var (action, name, element) in bindings)
        {
            bool key = map is Rewired.KeyboardMap;
            map.AddElementMap(new Rewired.ActionElementMap
            {
                actionId = action, actionDescriptiveName = name, elementType = Rewired.ControllerElementType.Button,
                keyboardKeyCode = key ? (Rewired.KeyboardKeyCode)element : Rewired.KeyboardKeyCode.None,
                elementIdentifierId = key ? 0 : element, elementIdentifierName = key ? ((Rewired.KeyboardKeyCode)element).ToString() : "Button " + element,
            });
        }
        return map;
    }

    /// <summary>
    /// The control mapper's screen as Rewired's ControlMapper draws it: the two map category buttons (mouse first), the
    /// headers, and the input grid (an action column, a keyboard column of two fields a row, a joystick column of one),
    /// a row per binding of player 0's first keyboard map. The glyph assets hold a fallback entry for unknown pads.
    /// </summary>
    static void DrawControlMapper(ControlMapperManager manager)
    {
        SceneContent screen = new SceneContent();
        foreach (int category in new[] { RewiredConsts.Category.MouseWithKeyboard, RewiredConsts.Category.Default })
            screen.AddChild<Rewired.UI.ControlMapper.ButtonInfo>((Transform)manager.Get("mapCategoriesGroupTransform")).intData = category;
        foreach (string header in new[] { "Actions", "Keyboard", "Joystick" })
            screen.AddChild<RectTransform>((Transform)manager.Get("headersGroupTransform"), header);
        Transform grid = (Transform)manager.Get("inputGridInnerGroupControlMapperManagerTransform");
        screen.AddChild<RectTransform>(grid, "Actions");
        RectTransform keyboard = screen.AddChild<RectTransform>(grid, "Keyboard"), joystick = screen.AddChild<RectTransform>(grid, "Joystick");
        Rewired.ControllerMap map = Rewired.ReInput.players.GetPlayer(0).controllers.maps.GetMaps(Rewired.ControllerType.Keyboard, 0)[0];
        foreach (Rewired.ActionElementMap binding in map.GetElementMaps())
        {
            RectTransform keys = screen.AddChild<RectTransform>(keyboard, binding.actionDescriptiveName), pad = screen.AddChild<RectTransform>(joystick, binding.actionDescriptiveName);
            Field(screen, keys, binding.id);
            Field(screen, keys, -1);
            Field(screen, pad, -1);
        }
        screen.Load();

        JoystickGlyphs glyphs = SceneContent.Asset<JoystickGlyphs>("joystickGlyphs");
        Type entryType = typeof(JoystickGlyphs).GetNestedType("ControllerEntry", BindingFlags.NonPublic);
        object unknown = Activator.CreateInstance(entryType);
        unknown.Set("name", "Unknown").Set("joystick", glyphs.Get("unknownJoystick"));
        Array entries = Array.CreateInstance(entryType, 1);
        entries.SetValue(unknown, 0);
        glyphs.Set("controllerEntries", entries);
    }

    static void Field(SceneContent screen, Transform row, int elementMapId)
    {
        InputGridFieldButtonControlMapperManager field = screen.AddChild<InputGridFieldButtonControlMapperManager>(row);
        Rewired.UI.ControlMapper.InputFieldInfo info = screen.Track(field.gameObject.AddComponent<Rewired.UI.ControlMapper.InputFieldInfo>());
        info.actionElementMapId = elementMapId;
        field.Set("inputFieldInfo", info).Set("button", screen.Track(field.gameObject.AddComponent<Button>()));
        screen.Track(field.gameObject.AddComponent<ZoomableInstance>());
    }

    /// <summary>What the engine runs at the program's start, before the first scene: the [RuntimeInitializeOnLoadMethod]s.</summary>
    static void RunRuntimeInitializers()
    {
        foreach (Type type in typeof(Setup).Assembly.GetTypes())
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (method.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() is { loadType: not RuntimeInitializeLoadType.AfterSceneLoad })
                    method.Invoke(null, null);
    }

    /// <summary>A VoidListener in the scene, its response wired to action.</summary>
    public static VoidListener Listen(SceneContent scene, string eventName, UnityEngine.Events.UnityAction action)
    {
        VoidListener listener = scene.Add<VoidListener>(eventName + "Listener");
        UnityVoidEvent response = new UnityVoidEvent();
        response.AddListener(_ => action());
        listener.Set("_GameEvent", SceneContent.Asset<VoidEvent>(eventName)).Set("_UnityEventResponse", response);
        return listener;
    }
}
