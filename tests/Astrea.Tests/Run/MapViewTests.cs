/*
 * Tests the map view built in the battle scene. MapScene starts a new run, gives it one boss
 * package, sets the node view factory's prefabs, builds the node, path and row prefabs, pools them
 * under a MapManager and wires the go-to-map and node-pressed events to it. OnTheMap switches to
 * the map state and lets it build. The tests check one view per node, which levels are open and
 * how they link, and that a press moves the tracker, closes its level and saves the map history.
 */
using System.Collections.Generic;
using System.Linq;
using Astrea;
using GalreNia.Events;
using UnityEngine;
using Xunit;
using static Astrea.Tests.Run.RunWorld;
using static Astrea.Tests.Run.NodeWorld;

namespace Astrea.Tests.Run
{
    public class MapViewTests : EngineTest
    {
        /// <summary>A new run in its battle scene, with the map canvas the battle scene holds: its tower, row, node, path and view prefabs.</summary>
        static MapManager MapScene()
        {
            MainMenu();
            Save.SavePlayedTutorial(true);
            Controller.NewGame();
            Assert.True(EngineLoop.RunUntil(GameScenesUtils.IsBattleScene, 600));
            EngineLoop.Run(5);
            // The only enemies package: a boss with one animal.
            BattleCorruptedAnimals boss = A<BattleCorruptedAnimals>("Boss1");
            boss.CorruptedAnimals = new[] { A<CorruptedAnimalData>("Beast") };
            A<BattleCorruptedAnimalsList>("battleCorruptedAnimalsList").Set("enemiesPackages", new List<BattleCorruptedAnimals> { boss });
            // Each view prefab is a RectTransform with the given view component.
            GameObject View<T>(string name) where T : Component => Prefab(name, typeof(RectTransform), typeof(T));
            // Only the default view gets a text label, stored in its m_text field.
            A<NodeViewFactory>("nodeViewFactory").Set("defaultNodeViewPrefab", Label(View<DefaultNodeView>("DefaultView")))
                .Set("minorNodeViewPrefab", View<MinorNodeView>("MinorView")).Set("enemyNodeViewPrefab", View<EnemyNodeView>("EnemyView"))
                .Set("enemyDoubleBattleNodeViewPrefab", View<EnemyNodeView>("DoubleView")).Set("bossNodeViewPrefab", View<BossNodeView>("BossView"))
                .Set("corruptedOracleNodeViewPrefab", View<BossNodeView>("OracleView"));
            GameObject path = Prefab("Path", typeof(NodePath));
            GameObject node = GameObject.Prefab("Node", typeof(RectTransform), typeof(Node));
            new GameObject("View", typeof(RectTransform)).transform.SetParent(node.transform, false);
            // The node's view holder is its first child, the View object created above.
            node.GetComponent<Node>().Set("pathPrefab", path).Set("nodeViewObj", node.transform.GetChild(0).gameObject);
            SceneContent prefab = new SceneContent();
            // The node prefab is loaded once so its components are set up before pooling.
            prefab.Track(node.GetComponent<Node>());
            prefab.Load();
            GameObject row = Prefab("Row", typeof(RectTransform), typeof(DefaultNodeRow)), doubleRow = Prefab("DoubleRow", typeof(RectTransform), typeof(NodeRow));

            SceneContent scene = new SceneContent();
            // Rows, nodes and paths are taken from the pool when the map builds.
            scene.Add<PoolHandler>().Set("prefabsToPool", new List<GameObject> { row, doubleRow, node, path });
            scene.Add<SFXHandler>();
            MapManager map = scene.Add<MapManager>().Set("nodeRowDefaultPrefab", row).Set("nodeRowDoubleBattlePrefab", doubleRow).Set("nodePrefab", node)
                .Set("levelExpansibleAreaHeightOffsets", new List<int> { 0, 0, 0, 0 }).Set("levelSideDetailHeightOffsets", new List<int> { 0, 0, 0, 0 })
                .Set("sideDetails", new List<MapSideDetail>());
            map.Set("showLevelSequences", Enumerable.Range(0, 4).Select(i => scene.AddChild<FXSequencer>(map, "Level" + i)).ToList());
            scene.Track(scene.AddChild<FadeCanvasGroup>(map, "PurpleNebulosa").GetComponent<CanvasGroup>());
            scene.Load();
            // The events reach the map manager only through these listeners.
            A<VoidEvent>("OnGoToMap").EventListeners += _ => map.OnGoToMap();
            A<VoidEvent>("OnNodePressed").EventListeners += _ => map.OnNodePressed();
            return map;
        }

        static GameObject Label(GameObject view)
        {
            GameObject text = new GameObject("Text", typeof(RectTransform), typeof(TMPro.TextMeshProUGUI));
            text.transform.SetParent(view.transform, false);
            view.GetComponent<DefaultNodeView>().Set("m_text", text.GetComponent<TMPro.TextMeshProUGUI>());
            return view;
        }

        static MapManager OnTheMap()
        {
            MapManager map = MapScene();
            // Entering the map state builds the map; 200 frames let it finish.
            States.SetState(States.MapState);
            EngineLoop.Run(200);
            Assert.Empty(EngineLoop.Exceptions);
            return map;
        }

        /// <summary>
        /// A node counts as open when its button is interactable.
        /// </summary>
        static bool Open(Node node) => ((UnityEngine.UI.Button)node.Get("nodeButton")).interactable;

        [Fact]
        public void Going_to_the_map_builds_a_view_for_each_node_and_opens_the_first_level()
        {
            MapManager map = OnTheMap();

            // One built node per node datum, level by level.
            Assert.Equal(Maps.Map.MapLevels.Select(l => l.NodeDatas.Count), map.MapLevelNodes.Select(l => l.nodes.Count));
            Assert.All(map.MapLevelNodes.SelectMany(l => l.nodes), n => Assert.Single(n.GetComponentsInChildren<BaseNodeView>()));
            // Only the first level is open; every later level is closed.
            Assert.All(map.MapLevelNodes[0].nodes, n => Assert.True(Open(n)));
            Assert.All(map.MapLevelNodes.Skip(1).SelectMany(l => l.nodes), n => Assert.False(Open(n)));
            // The first node of level 0 leads to every node of level 1.
            Assert.Equal(map.MapLevelNodes[1].nodes, map.MapLevelNodes[0].nodes[0].Outgoing);
        }

        [Fact]
        public void Pressing_a_node_moves_on_to_it_closes_its_level_and_saves_the_map_history()
        {
            MapManager map = OnTheMap();

            // Presses the second node of the first level.
            map.MapLevelNodes[0].nodes[1].NodePressed();
            EngineLoop.Run(10);

            // The battle it leads to starts in the battle scene's handler, which this scene doesn't hold.
            Assert.Equal((0, 1), (Maps.CurrentAreaLevelIndex, Maps.CurrentNodeIndex));
            Assert.All(map.MapLevelNodes[0].nodes, n => Assert.False(Open(n)));
            // The map history is saved as JSON under its key in the same save file.
            AreaDatas saved = JsonUtility.FromJson<AreaDatas>(ES3.Load<string>("MapHistorySave", new ES3Settings(ES3.Location.File) { path = Save.SaveFileName }));
            // Exactly one node is recorded as visited, the pressed one.
            NodeHistoryData visited = saved.VisitedAreas[0].visitedNodes.Single();
            Assert.Equal((0, 1), (visited.levelIndex, visited.nodeIndex));
        }
    }
}
