// The program's start: plays the engine's part. It builds the Bootstrap scene's objects and runs frames of the engine
// stand-in's loop, printing each scene that loads, until the main menu is up (or, on a first launch, until the
// analytics consent panel waits for its answer).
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

        bool done = EngineLoop.RunUntil(() => GameScenesUtils.IsMainMenu() || agreement && agreement.gameObject.activeInHierarchy, MaxFrames);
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
