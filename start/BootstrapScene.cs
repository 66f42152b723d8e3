// The Bootstrap scene's objects, as the scene file holds them: the Bootstrap, the splash canvas, Setup and the managers
// it starts, the transition canvas, localization and the analytics consent panel.
using Astrea;
using GalreNia;
using GalreNia.Events;
using TMPro;
using UnityEngine;
using Rewired.Integration.UnityUI;
using UnityEngine.EventSystems;
using UnityEngine.Localization;
using UnityEngine.UI;

public static class BootstrapScene
{
    /// <summary>Locale codes in the order of LanguagesIndexes (English = 0 ... Spanish = 9).</summary>
    public static readonly string[] LocaleCodes = { "en", "pt-BR", "zh-Hans", "zh-Hant", "fr", "de", "ja", "ko", "ru", "es" };

    public const string BattleTableName = "Battle";

    public static SceneContent Build()
    {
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

        GameObject settings = scene.Add<GraphicsSettings>("SettingsCanvas").gameObject;
        scene.Track(settings.AddComponent<AudioSettings>());
        CanvasAccessibility accessibility = scene.Track(settings.AddComponent<CanvasAccessibility>());
        accessibility.Set("locales", System.Array.ConvertAll(LocaleCodes, Locale.CreateLocale));

        LocalizationManager localization = scene.Add<LocalizationManager>();
        localization.Set("battleTable", new LocalizedStringTable(BattleTableName));

        EventSystem eventSystem = scene.Add<EventSystem>();
        eventSystem.currentInputModule = scene.Track(eventSystem.gameObject.AddComponent<RewiredStandaloneInputModule>());
        scene.Add<InputManager>();
        scene.StartDisabled<BaseJoystickInput>();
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
