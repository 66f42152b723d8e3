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
        FillRewiredActions();
        // The input flags are set by the code at run time (their asset files tick externalSet).
        SceneContent.Asset<BoolReference>("isPaused").Set("externalSet", true);
        SceneContent.Asset<BoolReference>("isJoystickBeingUsedBoolReference").Set("externalSet", true);
        SceneManager.SetSceneContent(GameScenesUtils.INTRO_CUTSCENE_NAME, () => IntroCutscene());
        SceneManager.SetSceneContent(GameScenesUtils.MAIN_MENU_NAME, () => MainMenu());
        SceneContent scene = new SceneContent();
        scene.Add<AssetsReference>();
        scene.Add<CoroutineHandler>();

        Bootstrap bootstrap = scene.Add<Bootstrap>();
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

    /// <summary>The main menu scene, as far as the menu needs: its initializer and debug handler.</summary>
    public static SceneContent MainMenu()
    {
        SceneContent scene = new SceneContent();
        scene.Add<CoroutineHandler>();
        AddInput(scene);
        scene.Add<MainMenuInitializer>();
        scene.Add<MainMenuDebugHandler>();
        SettingsPanel settings = scene.Add<SettingsPanel>();
        scene.Load();
        settings.Get("canvasAccessibility").Set("locales", System.Array.ConvertAll(LocaleCodes, Locale.CreateLocale));
        // Each DropdownLocalizer sits on its dropdown; a serialized list is never null once loaded.
        foreach (DropdownLocalizer localizer in settings.GetComponentsInChildren<DropdownLocalizer>(true))
        {
            if (!localizer.GetComponent<TMP_Dropdown>()) localizer.gameObject.AddComponent<TMP_Dropdown>();
            if (localizer.DropdownOptions == null) localizer.Set("dropdownOptions", new System.Collections.Generic.List<LocalizedString>());
        }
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
    /// The intro scene: its handler pages through IntroPages texts (its text animations call NextCutsceneText and
    /// InvokeAfterTextAnimationAction); after each page but the last the action lets a click move on, after the last it
    /// goes to the main menu.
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
        handler.Set("MainCamera", camera).Set("cutsceneTextID", IntroTextID).Set("afterTextAnimationAction", actions)
            .Set("setingsButtonImages", new Image[0]);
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

    /// <summary>The actions of the Rewired input manager asset: one per constant of RewiredConsts.Action.</summary>
    static void FillRewiredActions()
    {
        Rewired.ReInput.mapping.Actions.Clear();
        foreach (FieldInfo field in typeof(RewiredConsts.Action).GetFields(BindingFlags.Public | BindingFlags.Static))
        {
            Rewired.InputAction action = new Rewired.InputAction((int)field.GetRawConstantValue(), field.Name);
            action.descriptiveName = field.GetCustomAttribute<Rewired.Dev.ActionIdFieldInfoAttribute>()?.friendlyName ?? field.Name;
            Rewired.ReInput.mapping.Actions.Add(action);
        }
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
