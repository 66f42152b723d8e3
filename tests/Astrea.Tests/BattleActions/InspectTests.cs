/*
 * Tests the keyboard shortcuts for the draw pool and the discard pile. Each test builds a pile
 * button holding dice and registers it under its transform reference. It then presses the
 * shortcut's action for one frame through the input manager's player and executes the shortcut
 * action asset by hand. A counter on the button's click shows whether the panel opened. When a
 * close callback is set on the input manager, the same press must call that callback instead of
 * clicking the button.
 */
using System.Collections.Generic;
using Astrea;
using Astrea.GameStates;
using GalreNia.Variables;
using UnityEngine;
using Xunit;

namespace Astrea.Tests.BattleActions
{
    /// <summary>Inspecting the battle with the keyboard: the draw pool and discard shortcuts open their dice panels.</summary>
    public class InspectTests : EngineTest
    {
        /// <summary>
        /// Action ids the shortcuts read from the input player, given here as plain ints.
        /// </summary>
        const int DrawPool = 10, Discard = 11;

        readonly BattleRig battle = new BattleRig();
        /// <summary>
        /// Counts button clicks; xUnit builds a new class instance for each test, so every test
        /// starts at 0.
        /// </summary>
        int opened;

        /// <summary>The HUD's pile button of that reference, holding dice, its click counted; the discard's reference sits on a child of it.</summary>
        void PileButton(string reference, bool onChild)
        {
            SceneContent scene = new SceneContent();
            DiceBagDiscardButton pile = scene.Add<DiceBagDiscardButton>();
            // In the discard case the reference names a child Icon transform rather than the
            // button's own transform.
            Transform referenced = onChild ? scene.AddChild<Transform>(pile, "Icon") : pile.transform;
            PlayerDiceInventoryData dice = ScriptableObject.CreateInstance<PlayerDiceInventoryData>();
            dice.SetInventoryItems(new List<InventoryItem> { new InventoryItem(Astrea.Tests.Battle.BattleScene.PlayerDie("Starter", 1, 1, 1, 1, 1, 1), 1) });
            pile.Set("dicePool", dice);
            scene.Load();
            ((UnityEngine.UI.Button)pile.Get("button")).onClick.AddListener(() => opened++);
            BattleRig.Asset<TransformReference>(reference).value = referenced;
        }

        static void Press(int action)
        {
            // The player the input manager reads.
            Rewired.Player player = ReferenceSingleton<InputManager>.Instance.Player;
            player.SetButton(action, true);
            // Held down for one frame and released on the next, so the input sees a full press and
            // then a release.
            EngineLoop.Frame();
            player.SetButton(action, false);
            EngineLoop.Frame();
        }

        static DrawPoolDiscardMouseKeyboardAction Shortcuts => BattleRig.Asset<DrawPoolDiscardMouseKeyboardAction>("DrawPoolDiscardMouseKeyboardAction");

        [Theory]
        [InlineData(DrawPool, "diceBagButtonTransformReference", false)]
        [InlineData(Discard, "discardButtonTransformReference", true)]
        public void A_pile_shortcut_released_opens_its_dice_panel(int action, string reference, bool onChild)
        {
            BattleRig.Asset<BoolReference>("isJoystickBeingUsedBoolReference").Set("value", false);
            PileButton(reference, onChild);

            Press(action);
            // The shortcut is executed after the press, with 0 as its argument, so it reads the
            // press and release just recorded.
            Shortcuts.Execute(0);

            // Exactly one click: the release opens the panel once.
            Assert.Equal(1, opened);
        }

        [Fact]
        public void A_shortcut_with_a_panel_open_closes_the_panel_instead()
        {
            BattleRig.Asset<BoolReference>("isJoystickBeingUsedBoolReference").Set("value", false);
            PileButton("diceBagButtonTransformReference", false);
            bool closed = false;
            // Setting a close callback on the input manager is the open UI that this test relies
            // on.
            ReferenceSingleton<InputManager>.Instance.OpenedUICloseItAction = () => closed = true;

            Press(DrawPool);
            Shortcuts.Execute(0);

            Assert.True(closed);
            // Closing takes the place of opening: the pile button is never clicked.
            Assert.Equal(0, opened);
        }
    }
}
