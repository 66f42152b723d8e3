// The program's start: plays the engine's part. It builds the Bootstrap scene's objects and runs frames of the engine
// stand-in's loop, printing each scene that loads, until the main menu is up (or, on a first launch, until the
// analytics consent panel waits for its answer). `dotnet run --project start -- yes` (or `no`) answers the consent
// panel as the player would. Whenever the intro comes up (after the answer, or on a start where it was never seen to
// its end), the start holds the skip button of a gamepad until the intro gives way to the main menu, which saves that
// the intro was seen.
using System;
using Astrea;
using UnityEngine;

public static class Program
{
    const int MaxFrames = 60 * 120;

    public static int Main(string[] args)
    {
        Console.WriteLine("[Start] Data folder: " + Application.persistentDataPath);
        SceneContent scene = BootstrapScene.Build();
        AnalyticsAgreementPanel agreement = scene.Find<AnalyticsAgreementPanel>();

        bool done = EngineLoop.RunUntil(() => GameScenesUtils.IsMainMenu() || GameScenesUtils.IsIntroCutscene() || agreement && agreement.gameObject.activeInHierarchy, MaxFrames);
        string answer = args.Length > 0 ? args[0].ToLowerInvariant() : null;
        if (done && agreement && agreement.gameObject.activeInHierarchy && (answer == "yes" || answer == "no"))
        {
            Console.WriteLine("[Start] Consent answered: " + answer);
            if (answer == "yes") agreement.OnAgreementButtonYes();
            else agreement.OnAgreementButtonNo();
            done = EngineLoop.RunUntil(() => GameScenesUtils.IsMainMenu() || GameScenesUtils.IsIntroCutscene(), MaxFrames);
        }
        if (GameScenesUtils.IsIntroCutscene())
        {
            Console.WriteLine("[Start] Intro: holding the skip button of a gamepad");
            Rewired.Player player = Rewired.ReInput.players.GetPlayer(0);
            Rewired.Joystick pad = new Rewired.Joystick(0, "Gamepad", Guid.NewGuid());
            Rewired.ReInput.ConnectJoystick(pad);
            EngineLoop.Run(60);
            player.SetButton(RewiredConsts.Action.Select, true, pad);
            EngineLoop.Run(2);
            player.SetButton(RewiredConsts.Action.Select, false, pad);
            EngineLoop.Run(5);
            player.SetButton(RewiredConsts.Action.Cancel, true, pad);
            done = EngineLoop.RunUntil(GameScenesUtils.IsMainMenu, MaxFrames);
            player.SetButton(RewiredConsts.Action.Cancel, false, pad);
        }
        if (GameScenesUtils.IsMainMenu())
        {
            EngineLoop.Run(60);
            Console.WriteLine("[Start] Main menu is up");
        }
        else if (done)
            Console.WriteLine("[Start] Analytics consent panel is up, waiting for an answer");
        else
            Console.WriteLine("[Start] Stopped after " + MaxFrames + " frames in scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        return done ? 0 : 1;
    }
}
