/*
 * Tests the tutorial's first battle. Tutorial starts a new game with the tutorial marked unplayed
 * and waits for the battle scene. It then builds the HUD object tree that TutorialHandler hides
 * and shows, along with the Corrupted Antiquarian, a bell keeper dialogue and the handler itself.
 * The first test checks that the HUD parts start hidden and come back as the handler's
 * dialogue-sequence-end callbacks run. The second test drives five draw turns and logs, for each
 * one, whether the player's turn start is skipped, whether input is blocked and how many warnings
 * have played.
 */
using System.Linq;
using Astrea;
using Astrea.BattleActions;
using GalreNia.Events;
using GalreNia.Variables;
using UnityEngine;
using Xunit;
using static Astrea.Tests.Run.RunWorld;

namespace Astrea.Tests.Run
{
    public class TutorialStepsTests : EngineTest
    {
        /// <summary>
        /// The Transform component only gives the scene a named root object to hang children on.
        /// </summary>
        static GameObject Root(SceneContent scene, string name) => scene.Add<Transform>(name).gameObject;

        /// <summary>
        /// The child is parented with worldPositionStays false, so it keeps its local transform
        /// under the parent.
        /// </summary>
        static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>
        /// GameObject.Find returns only active objects, so a null result means that HUD part is
        /// hidden.
        /// </summary>
        static GameObject Hud(string name) => GameObject.Find(name);

        /// <summary>
        /// The tutorial battle, its HUD as the battle scene holds it (the corruption meter's canvas three levels over
        /// the runes panel; the panel's runes holder, with the no-condition rune, and its rune sprites; the options
        /// frame, dice tray, end turn button and turn texts), the Corrupted Antiquarian and the tutorial's handler.
        /// </summary>
        static TutorialHandler Tutorial()
        {
            MainMenu();
            // With the tutorial marked unplayed, a new game goes into the tutorial battle, which
            // is given up to 600 frames to load, plus 5 more.
            Save.SavePlayedTutorial(false);
            Controller.NewGame();
            Assert.True(EngineLoop.RunUntil(GameScenesUtils.IsBattleScene, 600));
            EngineLoop.Run(5);
            SceneContent scene = new SceneContent();
            GameObject meterCanvas = Root(scene, "PlayerCorruptionMeterCanvas");
            RunesPanel runes = scene.Track(Child(Child(Child(meterCanvas, "Meter"), "Frame"), "RunesPanel").AddComponent<RunesPanel>());
            // The children are added in order: Slots is child 0 of the runes panel, RunesHolder is
            // child 1 and RunesDisabledEnabledSprites is child 2. The test reads them back by
            // these indexes.
            GameObject slots = Child(runes.gameObject, "Slots");
            runes.Set("runeSlots", Enumerable.Range(1, 6).Select(i => scene.Track(Child(slots, "Slot" + i).AddComponent<RuneSlot>())).ToArray());
            Child(Child(runes.gameObject, "RunesHolder"), "NoConditionRune");
            Child(runes.gameObject, "RunesDisabledEnabledSprites");
            // The corruption gauge: its fill for each corruption level, 0 to 7.
            foreach (string fills in new[] { "fillPositions", "fillPositionsShadow", "fillPositionsEffect", "fillPositionsPurifyEffect" })
                runes.Set(fills, new float[8]);
            runes.Set("corruptionGaugeImages", new[] { scene.Track(Child(slots, "Gauge").AddComponent<UnityEngine.UI.Image>()) });
            // The reference is set before Load, so the handler sees the built runes panel when its
            // scene starts.
            A<GameObjectReference>("runesPanelReference").value = runes.gameObject;
            foreach (string name in new[] { "OptionsFrame", "DiceTrayCanvas", "EndTurn", "TurnAndPlaceTextsHolder" }) Root(scene, name);
            GameObject antiquarian = Root(scene, "CorruptedAntiquarian");
            scene.Track(antiquarian.AddComponent<CorruptedAnimalCorruptionStats>());
            scene.Track(antiquarian.AddComponent<CorruptedAnimalSpriteControl>());
            Child(Child(antiquarian, "Body"), "Corruption");
            Child(antiquarian.transform.GetChild(0).gameObject, "OverCorruption");
            A<CurrentCorruptedAnimals>("currentCorruptedAnimals").activeCorruptedAnimals.Add(antiquarian);
            // The highlights last 0.5 seconds and follow a linear curve from 0 to 1.
            A<FloatReference>("highlightDurationReference").Set("value", 0.5f);
            A<AnimationCurveReference>("highlightCurveReference").Set("value", new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1)));
            // The bell keeper's dialogue, its box fixed on the unit, is the next one each highlight plays.
            UnitDialogue bellKeeper = scene.Add<UnitDialogue>("BellKeeper").Set("enableDialogueBoxGameObject", true);
            UnitDialogueGetter getter = scene.Track(bellKeeper.gameObject.AddComponent<SelfTransformUnitDialogueGetter>());
            // A single dialogue with a single sequence; its getter is the component on the bell
            // keeper's own object.
            scene.Add<DialogueHandler>().Set("dialogues", new[] { new Dialogue { dialogueSequence = new[] { new DialogueSequence { unitDialogueGetter = getter, dialogueData = A<DialogueData>("tutorialDialogue") } } } });
            TutorialHandler handler = scene.Add<TutorialHandler>().Set("runesPanelGameObjectReference", A<GameObjectReference>("runesPanelReference"));
            scene.Load();
            // Ten frames let the handler's start run, and it must raise no exception.
            EngineLoop.Run(10);
            Assert.Empty(EngineLoop.Exceptions);
            return handler;
        }

        [Fact]
        public void The_tutorial_battle_hides_the_HUD_and_its_dialogue_steps_bring_the_parts_back_one_by_one()
        {
            TutorialHandler handler = Tutorial();
            Transform runes = A<GameObjectReference>("runesPanelReference").value.transform;
            // Climbing three parents from the runes panel goes back through Frame and Meter to the
            // meter canvas.
            GameObject meterCanvas = runes.parent.parent.parent.gameObject;
            GameObject overCorruption = Hud("CorruptedAntiquarian").transform.GetChild(1).GetChild(1).gameObject;

            // Child 1 is RunesHolder and child 2 is the rune sprites, so the meter, both of these
            // and the over-corruption object must all start hidden.
            Assert.False(meterCanvas.activeSelf || runes.GetChild(1).gameObject.activeSelf || runes.GetChild(2).gameObject.activeSelf || overCorruption.activeSelf);
            Assert.Null(Hud("OptionsFrame") ?? Hud("DiceTrayCanvas") ?? Hud("EndTurn") ?? Hud("TurnAndPlaceTextsHolder"));
            // The dialogue input canvas starts enabled.
            Assert.True(((Canvas)handler.Get("dialogueInputCanvas")).enabled);

            // Each sequence end brings back one part: the eighth shows the meter, the thirteenth
            // shows the over-corruption and the fifteenth shows the runes holder and sprites.
            handler.EighthDialogueSequenceEnded();
            Assert.True(meterCanvas.activeSelf);
            handler.ThirteenthDialogueSequenceEnded();
            Assert.True(overCorruption.activeSelf);
            handler.FifteenthDialogueSequenceEnded();
            Assert.True(runes.GetChild(1).gameObject.activeSelf && runes.GetChild(2).gameObject.activeSelf);
            // RunesHolder's first child is the no-condition rune, and it stays hidden even when
            // its holder is shown.
            Assert.False(runes.GetChild(1).GetChild(0).gameObject.activeSelf);
            EngineLoop.Run(60);
            Assert.Empty(EngineLoop.Exceptions);
            // After 60 frames the dialogue handler must not be left locked.
            Assert.False((bool)Object.FindObjectOfType<DialogueHandler>().Get("lockNextDialogue"));
        }

        [Fact]
        public void In_the_first_battle_the_second_draw_turn_blocks_input_to_skip_the_players_turn_and_from_turn_four_a_warning_plays_once_a_turn()
        {
            TutorialHandler handler = Tutorial();
            Canvas input = (Canvas)handler.Get("dialogueInputCanvas");
            // The canvas is disabled first, so finding it enabled later shows that the handler
            // turned it on.
            input.enabled = false;
            PlayerTurnTutorial turn = A<PlayerTurnTutorial>("playerTurnTutorial");
            int warnings = 0;
            A<StringEvent>("OnShowThenHideDialogueCustomizedSaiph").EventListeners += _ => warnings++;
            RunStats.InitializeTurnsBattle();
            string log = "";

            for (int t = 1; t <= 5; t++)
            {
                RunStats.CurrentBattle.BattleTurnCounter = t;
                handler.OnStartDrawTurn();
                log += (turn.skipPlayerStartTurn ? "skip" : "") + (input.enabled ? "+blocked" : "");
                // The player's turn starts: a skipped start is used up (the setup skips the first).
                if (turn.skipPlayerStartTurn) turn.OnStartTurn();
                // The choose-action state is entered twice per turn, so a warning that played on
                // every call would count twice.
                handler.OnStartChooseActionState();
                handler.OnStartChooseActionState();
                log += warnings + ",";
            }

            // Traced per turn: turn 1 gives skip and 0 warnings, turn 2 gives skip with input
            // blocked, turn 3 gives blocked, turn 4 gives the first warning and turn 5 the second.
            // Input stays blocked from turn 2 on.
            Assert.Equal("skip0,skip+blocked0,+blocked0,+blocked1,+blocked2,", log);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
