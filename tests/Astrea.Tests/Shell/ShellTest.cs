using System;
using UnityEngine;

namespace Astrea.Tests.Shell
{
    /// <summary>Program starts of the shell tests: the Bootstrap scene up to a condition, a first launch up to the main menu.</summary>
    public abstract class ShellTest : EngineTest
    {
        protected static readonly Rewired.Joystick Pad = new Rewired.Joystick(0, "Gamepad", Guid.NewGuid());
        protected static Rewired.Player Player => Rewired.ReInput.players.GetPlayer(0);

        /// <summary>Starts the program and runs it until cond holds.</summary>
        protected static SceneContent Launch(Func<bool> until, int frames = 1200)
        {
            SceneContent scene = BootstrapScene.Build();
            if (!EngineLoop.RunUntil(until, frames)) throw new TimeoutException("The start did not get there");
            return scene;
        }

        /// <summary>A first launch: consent answered, the intro skipped by holding a pad's cancel button, up to the main menu.</summary>
        protected static void FirstLaunchToMainMenu(bool consent = true)
        {
            AnalyticsAgreementPanel agreement = null;
            Launch(() => (agreement = UnityEngine.Object.FindObjectOfType<AnalyticsAgreementPanel>()) && agreement.gameObject.activeInHierarchy);
            if (consent) agreement.OnAgreementButtonYes(); else agreement.OnAgreementButtonNo();
            EngineLoop.RunUntil(GameScenesUtils.IsIntroCutscene, 600);
            Rewired.ReInput.ConnectJoystick(Pad);
            Tap(RewiredConsts.Action.Select);
            Player.SetButton(RewiredConsts.Action.Cancel, true, Pad);
            EngineLoop.RunUntil(GameScenesUtils.IsMainMenu, 600);
            Player.SetButton(RewiredConsts.Action.Cancel, false, Pad);
            EngineLoop.Run(30);
        }

        /// <summary>A press and release of a pad button.</summary>
        protected static void Tap(int action)
        {
            Player.SetButton(action, true, Pad);
            EngineLoop.Run(2);
            Player.SetButton(action, false, Pad);
            EngineLoop.Run(3);
        }

        protected static T Field<T>(object target, string field) => (T)target.Get(field);
    }
}
