/*
 * Builds the run map UI from mapHandler.Map and shows or hides it behind a full-screen fade. A
 * build returns old rows and nodes to the pool, spawns one row per level, and wires each node to
 * its nodes in the next level. MapHistory is then replayed to highlight visited nodes and paths,
 * after which the layout is refreshed and the view scrolled. The flags initialized, showingMap and
 * isGoingToMap decide whether a show request rebuilds, reuses or is ignored. OnNodePressed records
 * the player's choice and saves it, and scroll completion hands control to joystick map input.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using GalreNia.Events;
using NaughtyAttributes;
using UnityEngine.UI;
using GalreNia;

namespace Astrea {
	public class MapManager : MonoBehaviour {
		[Header("Events")]
		[SerializeField] VoidEvent OnMapManagerEndedTransitionShowMap;
		[SerializeField] VoidEvent OnMapManagerEndedTransitionHideMap;
		Action<bool> onEnable;
		Action<bool> onDisable;

		[Header("Fade")]
        [SerializeField] float delayToFadeOut;

		[Header("Assets")]
		[SerializeField] MapHandler mapHandler;
		[SerializeField] SaveSystem saveSystem;
		[SerializeField] VoidEvent OnInitializeScenario;
		[SerializeField] GameController gameController;
		
		[Header("Nodes")]
		[SerializeField] RectTransform nodeTower;
		[SerializeField] GameObject nodeRowDefaultPrefab;
		[SerializeField] GameObject nodeRowDoubleBattlePrefab;
		[SerializeField] GameObject nodePrefab;
		/// <summary>
		/// One entry per map level, in the same order as mapHandler.Map.MapLevels. It is empty
		/// until the first build, and OnToggleMap treats an empty list as "not built yet".
		/// </summary>
		[SerializeField] List<MapLevelNodes> mapLevelNodes = new List<MapLevelNodes>();
		/// <summary>
		/// One row RectTransform per level, so a level index is also a scroll target index.
		/// </summary>
		List<RectTransform> scrollPositions = new List<RectTransform>();
		RectTransform currentNodeView, bossNodeView;
		/// <summary>
		/// Cleared by CheckIfNeedToResetMapToNewArea after a boss node, so the next OnGoToMap
		/// rebuilds the map for the new area.
		/// </summary>
		bool initialized;

		[Header("Components")]
		[SerializeField] GameObjectFXPlayer enableMapNodesClick;
		[SerializeField] Canvas mapCanvas;
		[SerializeField] FadeCanvasGroup purpleNebulosaFadeCanvasGroup;
		[SerializeField] RectTransform verticalLayoutContentPanel;
		[SerializeField, Expandable] MapScroll mapScroll;
		bool showingMap = false;
		/// <summary>
		/// Set by OnBattleSceneInitializedOnBattle. When set, the first show starts at the previous
		/// row and animates to the current one.
		/// </summary>
		bool battleSceneInitializedOnBattle = false;

		[SerializeField] List<FXSequencer> showLevelSequences;
		public List<MapLevelNodes> MapLevelNodes => mapLevelNodes;

		[SerializeField] GameObject rootBackToBattleButton;
		[SerializeField] Button backButton;

		bool isGoingToMap = false;
		/// <summary>
		/// Only OnToggleMap sets this true, and OnGoToMap clears it, so Escape works only when the
		/// map was opened by toggling.
		/// </summary>
		bool isOpened = false;
		bool isAnyOtherPanelOpened = false;

		/// <summary>
		/// Per level, the MouseOverButtons of each node, filled in by
		/// PopulateJoystickMapNavigationList.
		/// </summary>
		List<List<ZoomableInstance>> verticalZoomableInstanceList = new List<List<ZoomableInstance>>();
		public List<List<ZoomableInstance>> VerticalZoomableInstanceList { get => verticalZoomableInstanceList; }
		
		[Header("Level Up System")]
		[SerializeField] Image levelOneBottomImage;
		[SerializeField] Sprite levelOneNoStartingBlessingAndDiceBottomSprite;

		[Header("Workarounds to Unity Layout Bugs")]
		[SerializeField] List<int> levelExpansibleAreaHeightOffsets;
		[SerializeField] List<int> levelSideDetailHeightOffsets;
		[SerializeField] LayoutElement horizontalExpansibleArea;
		[SerializeField] RectTransform layoutBottom;
		[SerializeField] List<MapSideDetail> sideDetails;
		bool highlightedNodesShowingTooltip;

		public void OpenPanel() {
			isAnyOtherPanelOpened = true;
		}
		/// <summary>
		/// The flag clears one frame later, so an Escape press handled in the same frame still sees
		/// a panel open and does not also press the back button.
		/// </summary>
		public void ClosePanel() {
			InvokeAlternatives.InvokeAfterFrame(CoroutineHandler.Instance, () => {
				isAnyOtherPanelOpened = false;
			});
		}
				
		public void OnGoToMap() {
			isGoingToMap = true;
            
			enableMapNodesClick.Play();
			
			// Runs before the initialized check because it can clear initialized, sending a
			// finished boss area down the rebuild branch.
			CheckIfNeedToResetMapToNewArea();

			isOpened = false;
			rootBackToBattleButton.SetActive(false);
			showingMap = true;
			mapCanvas.enabled = true;

			if (InputManager.Instance.IsJoystickBeingUsed)
				InputManager.Instance.DisableInteractionJoystick();

			// First show, or the first show after an area reset. Inside the fade-in callback it
			// builds the map, replays history, then positions and reveals the view.
			if (!initialized) {
				initialized = true;
				purpleNebulosaFadeCanvasGroup.Fade(true, () => {
					gameObject.SetActive(true);
					BuildMap();
					FetchMapHistoryUpdateNodesAndRefreshLayout();
					
					// Important to call this after updating nodes, since it depends on initialization of MapLevelNode class.
					// That's where the CompanionEffect things are setup, requires update data above to know how to layout the offer text
					OnInitializeScenario.Raise();

					// With no level entered yet, the view is not positioned. Instead it scrolls
					// slowly across the whole map after the delay.
					bool showWholeMap = false;
					if (mapHandler.CurrentAreaLevelIndex == MapHistory.NO_INDEX)
						showWholeMap = true;

					if (!showWholeMap) {
						if (battleSceneInitializedOnBattle)
							MoveToPreviewsNode();
						else
							MoveToCurrentNode();
					}

					InvokeAlternatives.Invoke(CoroutineHandler.Instance, delayToFadeOut, () => {
						// Tag e omen do nidalee depends on at least one battle being accomplished
						// If at start of game it'll still work, because it'll be reachable by G0 when at Nidalee <-- this is the fun part omg 
						if (mapHandler.CurrentAreaIndex == 2)
							MiscOmensHandler.Instance.GroundZeroReachedCrimsomVaultOmen();
						
						if (showWholeMap)
							AnimateScrollTopBottom();
						
						purpleNebulosaFadeCanvasGroup.Fade(false, () => {
							if (!showWholeMap) {
								if (battleSceneInitializedOnBattle) {
									battleSceneInitializedOnBattle = false;
									AnimateScrollToCurrentNode();
								}
								else
									GetOnScrollCompleteAction()();
							}
							isGoingToMap = false;
							OnMapManagerEndedTransitionShowMap.Raise();
						});
					});
				});
			}
			else {
				// Map is already built. The fade-in is skipped when the cover is already fully
				// opaque.
				if (purpleNebulosaFadeCanvasGroup.CanvasGroupAlpha != 1)
					purpleNebulosaFadeCanvasGroup.Fade(true, () => {
						EnableMapManager();
					});
				else
					EnableMapManager();
			}
		}

		/// <summary>
		/// Snaps to the previous level's row while hidden, then animates to the current row after
		/// the fade-out, so the player sees the move forward.
		/// </summary>
		void EnableMapManager() {
			gameObject.SetActive(true);

			MoveToPreviewsNode();
			FetchMapHistoryUpdateNodesAndRefreshLayout();

			InvokeAlternatives.Invoke(CoroutineHandler.Instance, delayToFadeOut, () => {
				purpleNebulosaFadeCanvasGroup.Fade(false, () => {
					AnimateScrollToCurrentNode();
					isGoingToMap = false;
					showingMap = true;
					mapCanvas.enabled = true;
					OnMapManagerEndedTransitionShowMap.Raise();
				});
			});
		}

		/// <summary>
		/// Nothing resets at the start of a run or when the map has no levels. Otherwise the area
		/// is reset only when the current node is a boss battle.
		/// </summary>
		void CheckIfNeedToResetMapToNewArea() {
			if (mapHandler.CurrentAreaLevelIndex == MapHistory.NO_INDEX // Start of the game
				|| mapHandler.Map.MapLevels.Count <= 0) // Last area just done (Astrea level cleared)
				return;

			if (mapHandler.CurrentNodeData.NodeEnum == NodeEnum.BATTLEBOSS) {
				mapHandler.ResetMapToNewArea();
				initialized = false;
			}
		}
		
		/// <summary>
		/// Must run before history is fetched, since that indexes mapLevelNodes. showLevelSequences
		/// needs one entry per area.
		/// </summary>
		void BuildMap() {
			SpawnAndInitializedNodes();
			showLevelSequences[mapHandler.CurrentAreaIndex].Play();
			SetupLevelOneBottomImage();
		}

		void SetupLevelOneBottomImage() {
			if (mapHandler.CurrentAreaIndex == 0 && !gameController.IsDemo) {
				Character currentCharacter = AssetsReference.Instance.PlayerRunData.CurrentCharacter;
				if (!currentCharacter.IsStartingStarBlessingAndDiceUnlocked())
					levelOneBottomImage.sprite = levelOneNoStartingBlessingAndDiceBottomSprite;
			}
		}

		public void OnBattleSceneInitializedOnBattle() {
			battleSceneInitializedOnBattle = true;
		}

		/// <summary>
		/// Joystick entries are gathered one frame later, from the MouseOverButtons of the freshly
		/// spawned nodes.
		/// </summary>
		void SpawnAndInitializedNodes() {
			StoreNodes();
			SpawnNodes();
			InitializeNodes();
			
			if (InputManager.Instance.IsJoystickBeingUsed) {
				InvokeAlternatives.InvokeAfterFrame(this, () => {
					PopulateJoystickMapNavigationList();
				});
			}
		}

		/// <summary>
		/// Returns every row under nodeTower to the pool and lets each node release itself. The
		/// list is then cleared so SpawnNodes rebuilds indices from zero.
		/// </summary>
		void StoreNodes() {
			List<Transform> children = nodeTower.GetChildren();
			for (int i = 0; i < children.Count; i++) {
				PoolHandler.Instance.StoreObject(children[i].gameObject);
			}

			// One for because I have the rows
			for (int i = 0; i < mapLevelNodes.Count; i++) {
				List<Node> nodes = mapLevelNodes[i].nodes;
				for (int j = 0; j < nodes.Count; j++) {
					nodes[j].StoreNode();
				}
			}
			mapLevelNodes.Clear();
			
		}

		/// <summary>
		/// Spawns one row per level, using the double-battle row prefab when IsDoubleBattleLevel
		/// matches, and one pooled node per NodeData. The last level's first node becomes
		/// bossNodeView.
		/// </summary>
		void SpawnNodes() {
			scrollPositions.Clear();
			int levelCount = mapHandler.Map.MapLevels.Count;

			for (int i = 0; i < levelCount; i++) {
				mapLevelNodes.Add(new MapLevelNodes());

				MapLevel level = mapHandler.Map.MapLevels[i];
				int nodeCount = level.NodeDatas.Count;

				bool isDoubleBattleLevel = IsDoubleBattleLevel(level);
				GameObject row = PoolHandler.Instance.GetObject(isDoubleBattleLevel ? nodeRowDoubleBattlePrefab.name : nodeRowDefaultPrefab.name, nodeTower);
				NodeRow nodeRow = row.GetComponent<NodeRow>();
				scrollPositions.Add(nodeRow.gameObject.GetComponent<RectTransform>());

				if (nodeRow is DefaultNodeRow)
					(nodeRow as DefaultNodeRow).SetSpacingFromNodeCount(nodeCount, i, mapHandler);

				for (int j = 0; j < nodeCount; j++) {
					Node node = PoolHandler.Instance.GetObject(nodePrefab.name, row.transform).GetComponent<Node>();
					mapLevelNodes[i].nodes.Add(node);

					node.isDoubleBattleNode = isDoubleBattleLevel;
				}
				if (i == levelCount - 1) bossNodeView = mapLevelNodes[i].nodes[0].GetComponent<RectTransform>();
			}

			// Each child is moved using the order captured before any move. With rows A,B,C, A
			// goes to index 2 (B,C,A), B to 1 (C,B,A) and C to 0, leaving level 0 last.
			List<Transform> children = nodeTower.GetChildren(); // Reverse ordering of rows
			for (int i = 0; i < children.Count; i++) {
				children[i].SetSiblingIndex(children.Count - i - 1);
			}
		}

		/// <summary>
		/// Fills each node's outgoing list from the node counts of this level and the next, then
		/// picks the Initialize variant from where double-battle levels lie. The last level gets an
		/// empty outgoing list.
		/// </summary>
		void InitializeNodes() {
			mapHandler.MapPaths.Clear(mapLevelNodes);

			int rowCount;
			bool isDoubleBattle, isNextLevelDoubleBattle, isLastDoubleBattle;
			int nodeCount, nextLevelNodeCount, lastNodeCount;

			MapLevel level;
			for (int i = 0; i < mapLevelNodes.Count; i++) {
				rowCount = mapLevelNodes[i].nodes.Count;
                level = mapHandler.Map.MapLevels[i];
                nodeCount = level.NodeDatas.Count;
				nextLevelNodeCount = i < mapLevelNodes.Count - 1 ? mapHandler.Map.MapLevels[i + 1].NodeDatas.Count : 0;

				isDoubleBattle = IsDoubleBattleLevel(mapHandler.Map.MapLevels[i]);
				isNextLevelDoubleBattle = i < mapLevelNodes.Count - 1 && IsDoubleBattleLevel(mapHandler.Map.MapLevels[i + 1]);
				isLastDoubleBattle = i > 0 && IsDoubleBattleLevel(mapHandler.Map.MapLevels[i - 1]);

				for (int j = 0; j < rowCount; j++) {
					List<Node> outgoingNodes = new List<Node>();
					NodeData nodeData = level.NodeDatas[j];

					// Outgoing is the level before, incoming is the current one
					if (i < mapLevelNodes.Count - 1) {
						int nextLevelIndex = i + 1;
						MapLevel nextLevel = mapHandler.Map.MapLevels[nextLevelIndex];
						MapLevelNodes nextLevelNodes = mapLevelNodes[nextLevelIndex];

						// Current level is one of the battle and second level doesn't have two nodes, so nodes are viewed as 1:1 mapping between them
						if (IsBattleLevel(nextLevel))
							AddNodesToOutgoing(nextLevelNodes.nodes, outgoingNodes);
						// If are not the same number of nodes, but just one node, connect that one node to the previews
						else if (nextLevelNodeCount == 1)
							outgoingNodes.Add(nextLevelNodes.nodes[0]);
						// If both levels are battle levels, only connect 1:1, since it jumps from double battle to single battle to double etc...
						else if (IsBattleLevel(level))
							AddNodesToOutgoing(nextLevelNodes.nodes, outgoingNodes);
						else if (nextLevelNodeCount == nodeCount || nextLevelNodeCount > nodeCount + 1)
							AddNodesToOutgoing(nextLevelNodes.nodes, outgoingNodes, nextLevelNodeCount);

						// Special like: 1 -> 2 -> 3 -> 2 -> 1
						else if (nextLevel.NodeDatas.Count == mapLevelNodes[i].nodes.Count - 1 && mapLevelNodes[i].nodes.Count >= 3) {
							if (j == 0)
								outgoingNodes.Add(nextLevelNodes.nodes[0]);
							else if (j == mapLevelNodes[i].nodes.Count - 1)
								outgoingNodes.Add(nextLevelNodes.nodes[nextLevel.NodeDatas.Count - 1]);
							else {
								for (int k = 0; k < 2; k++) {
									outgoingNodes.Add(nextLevelNodes.nodes[j - 1 + k]);
								}
							}
						}

						else { // Adds 2 conections
							for (int k = 0; k < 2; k++) {
								outgoingNodes.Add(nextLevelNodes.nodes[j + k]);
							}
						}
					}
					
					// For double battle layout, it's a bit different, it just connects previews level to a Node Battle
					// and connects that node to some of the next rows nodes.
					if (isNextLevelDoubleBattle)
						mapLevelNodes[i].nodes[j].InitializeBeforeDoubleBattle(j, i, nodeData, outgoingNodes, mapLevelNodes[i].nodes);
					else if (isDoubleBattle)
						mapLevelNodes[i].nodes[j].InitializeDoubleBattle(j, i, nodeData, outgoingNodes);
					else if (isLastDoubleBattle)
						mapLevelNodes[i].nodes[j].InitializeAfterDoubleBattle(j, i, nodeData, mapLevelNodes[i - 1].nodes, outgoingNodes, mapLevelNodes[i].nodes);
					else
						mapLevelNodes[i].nodes[j].InitializeDefault(j, i, nodeData, outgoingNodes);
				}
			}
		}
		
		/// <summary>
		/// Rebuilds the per-level list from scratch, so it always mirrors the current
		/// mapLevelNodes.
		/// </summary>
		void PopulateJoystickMapNavigationList() {
			verticalZoomableInstanceList.Clear();

			for (int i = 0; i < mapLevelNodes.Count; i++) {
				List<ZoomableInstance> levelList = new List<ZoomableInstance>();
				MapLevelNodes currentLevel = mapLevelNodes[i];
				
				for (int j = 0; j < currentLevel.nodes.Count; j++) {
					Node currentNode = currentLevel.nodes[j];
					
					levelList.Add(currentNode.GetComponentInChildren<MouseOverButtons>());
				}

				verticalZoomableInstanceList.Add(levelList);
			}
		}
		
		/// <summary>
		/// Matches only a two-node level holding one BATTLENORMAL and one BATTLEHARD, in either
		/// order.
		/// </summary>
		bool IsDoubleBattleLevel(MapLevel level)
			=> level.NodeDatas.Count == 2 
			&& ((level.NodeDatas[0].NodeEnum == NodeEnum.BATTLENORMAL && level.NodeDatas[1].NodeEnum == NodeEnum.BATTLEHARD)
				|| ((level.NodeDatas[1].NodeEnum == NodeEnum.BATTLENORMAL && level.NodeDatas[0].NodeEnum == NodeEnum.BATTLEHARD)));
		
		/// <summary>
		/// Out-of-range indices give false, so callers can pass i - 1 at level 0.
		/// </summary>
		bool IsDoubleBattleLevel(int levelIndex) => levelIndex >= 0 && levelIndex < mapHandler.Map.MapLevels.Count && IsDoubleBattleLevel(mapHandler.Map.MapLevels[levelIndex]);
		bool IsDoubleBattleLevel(AreaLevel level) => level.AreaLevelEnum == AreaLevelEnum.THIRD;

		/// <summary>
		/// Only the first node's type is checked. The test relies on the battle kinds being
		/// declared at or before BATTLEBOSS in NodeEnum.
		/// </summary>
		bool IsBattleLevel(MapLevel mapLevel) {
			NodeEnum nodeType = mapLevel.NodeDatas.First().NodeEnum;
			return nodeType <= NodeEnum.BATTLEBOSS;
		}

		/// <summary>
		/// A negative or too-large limit means all nodes. With 3 nodes, a limit of 2 adds the first
		/// two and a limit of 5 adds all three.
		/// </summary>
		void AddNodesToOutgoing(List<Node> nodes, List<Node> outgoing, int countLimit = -1) {
			int limit = countLimit >= 0 && countLimit <= nodes.Count ? countLimit : nodes.Count;
			for (int i = 0; i < limit; i++) {
				outgoing.Add(nodes[i]);
			}
		}

		/// <summary>
		/// UpdateNodes and RefreshLayout run immediately, while FetchMapHistory is deferred, so
		/// highlights are applied after node states and layout are set.
		/// </summary>
		void FetchMapHistoryUpdateNodesAndRefreshLayout(bool updateNodes = true) {
			if (Debug.isDebugBuild) // Prefer quicker build times over beautiful loading, since it's a lot of nodes being updated, UI reposition etc
				InvokeAlternatives.InvokeAfterMultipleFrames(CoroutineHandler.Instance, 4, () => {
					FetchMapHistory();
				});
			else
				InvokeAlternatives.InvokeAfterMultipleFrames(CoroutineHandler.Instance, 8, () => {
					FetchMapHistory();
				});

			if (updateNodes)
				UpdateNodes();

			RefreshLayout();
		}

		[Button("Fetch History")]
		void FetchMapHistory() {
			int rowIndex = -1, currentNodeIndex = -1;
			mapHandler.MapPaths.DisableAllHighlights();

			for (int i = 0; i < mapLevelNodes.Count - 1; i++) {
				rowIndex = mapHandler.MapHistory.GetVisitedNode(i);
				currentNodeIndex = mapHandler.MapHistory.GetVisitedNode(i + 1);

				for (int j = 0; j < mapLevelNodes[i].nodes.Count; j++) {
					if (j == rowIndex)
						mapLevelNodes[i].nodes[j].SetHighlight(true);
					else {
						mapLevelNodes[i].nodes[j].SetHighlight(false);
					}
				}

				if (currentNodeIndex == -1) break; // Has no visited node of the next map level

				// Conecta 1 pra 1 from double battle to after that if theres 2 levels of battle connected
				if (!IsDoubleBattleLevel(i) && IsDoubleBattleLevel(i - 1))
					mapHandler.MapPaths.GetPath(i - 1, MapHistory.ANY_INDEX, rowIndex)?.SetHighlight(true); 

				mapHandler.MapPaths.GetPath(i, rowIndex, currentNodeIndex)?.SetHighlight(true);
			}

			NodeHistoryData lastNode = mapHandler.MapHistory.GetLastVisitedNode();

			if (lastNode != null && lastNode.levelIndex != 555 && mapLevelNodes[lastNode.levelIndex].nodes[lastNode.nodeIndex].GetNodeEnum() == NodeEnum.SHOP)
				mapLevelNodes[lastNode.levelIndex].nodes[lastNode.nodeIndex].ToggleGlow(true);
			
			//Se esta no battle, cancela o highlight pq ele pressiona de novo depois do win
			//Isso pq eh o estado que o node sera quando o player voltar pra nua -- Isso ai se ele ganhar
			if (saveSystem.IsOnBattle()) {
				int areaLevelIndex = mapHandler.CurrentAreaLevelIndex;
				int currentNodeInAreaLevelIndex = mapHandler.CurrentNodeIndex;

				if (areaLevelIndex >= 0 && areaLevelIndex < mapLevelNodes.Count &&
					currentNodeInAreaLevelIndex >= 0 && currentNodeInAreaLevelIndex < mapLevelNodes[areaLevelIndex].nodes.Count)
					if (mapLevelNodes[areaLevelIndex].nodes[currentNodeInAreaLevelIndex].GetNodeEnum() != NodeEnum.SHOP)
						mapLevelNodes[areaLevelIndex].nodes[currentNodeInAreaLevelIndex].ToggleNode(false, true);

			}
		}

		/// <summary>
		/// At the start of a run every level-0 node is enabled. Otherwise only the current node
		/// updates its outgoing nodes.
		/// </summary>
		void UpdateNodes() {
			if (mapHandler.CurrentAreaLevelIndex == MapHistory.NO_INDEX) {
				for (int i = 0; i < mapLevelNodes[0].nodes.Count; i++) {
					mapLevelNodes[0].nodes[i].ToggleNode(true, true);
				}
			}
			else {
				mapLevelNodes[mapHandler.MapPlayerTracker.CurrentAreaLevelIndex].nodes[mapHandler.CurrentNodeIndex].UpdateOutgoingNodes();
			}
		}

		[Button("Refresh Layout")]
		void RefreshLayout() {
			LayoutRebuilder.ForceRebuildLayoutImmediate(verticalLayoutContentPanel);
			
			float nodeTowerHeight = nodeTower.sizeDelta.y * nodeTower.localScale.y;
			horizontalExpansibleArea.minHeight = nodeTowerHeight - levelExpansibleAreaHeightOffsets[mapHandler.CurrentAreaIndex];
			
			float sideDetailHeight = nodeTowerHeight - levelSideDetailHeightOffsets[mapHandler.CurrentAreaIndex];
			for (int i = 0; i < sideDetails.Count; i++) {
				sideDetails[i].SetHeight(sideDetailHeight);
			}
			Canvas.ForceUpdateCanvases();
		}

		public void OnGoToMapAlreadyOnMap() { //No momento, so conta quando chega na Nua antes q aparece a panel do voto(shop e demais)
			//Quando checa o fetch history, caso nao seja afetado, ele permanece no enabled, fazendo ele voltar lá.
			FetchMapHistoryUpdateNodesAndRefreshLayout();
			AnimateScrollToCurrentNode();
		}

		/// <summary>
		/// Ignored during an OnGoToMap transition and when the map is already in the requested
		/// state.
		/// </summary>
		public void OnToggleMap(bool toggle) {
			if (isGoingToMap)
				return;

			if (toggle) {
				if (showingMap)
					return;

				Debug.Log("toggle on");

				if (InputManager.Instance.IsJoystickBeingUsed)
					InputManager.Instance.DisableInteractionJoystick();

				showingMap = true;
				mapCanvas.enabled = true;

				purpleNebulosaFadeCanvasGroup.Fade(true, () => {
					gameObject.SetActive(true);
                    // First show through toggling builds the map but skips UpdateNodes, only
                    // restoring highlights and visited state.
                    if (mapLevelNodes.Count <= 0) { // If didn't initialize map yet
                        BuildMap();
                        FetchMapHistoryUpdateNodesAndRefreshLayout(false); // This is done to fetch Path highlights and node visited, that's done in init scene
						initialized = true;
						battleSceneInitializedOnBattle = false;
                    }

                    MoveToCurrentNode();
                    isOpened = true;
                    rootBackToBattleButton.SetActive(true);

                    InvokeAlternatives.Invoke(this, delayToFadeOut, () => {
						purpleNebulosaFadeCanvasGroup.Fade(false, GetOnScrollCompleteAction());
						OnMapManagerEndedTransitionShowMap.Raise();
                    });

                });
			}
			else {
				if (!showingMap)
					return;

				Debug.Log("toggle off");
				if (InputManager.Instance.IsJoystickBeingUsed)
					InputManager.Instance.DisableInteractionJoystick();

				purpleNebulosaFadeCanvasGroup.Fade(true, () => {
					// If OnGoToMap began during this fade-in, the hide is abandoned so the map
					// stays up.
					if (isGoingToMap) return;

					gameObject.SetActive(false);
					InvokeAlternatives.Invoke(CoroutineHandler.Instance, delayToFadeOut, () => {
						purpleNebulosaFadeCanvasGroup.Fade(false, () => {
							showingMap = false;
							mapCanvas.enabled = false;
							OnMapManagerEndedTransitionHideMap.Raise();
						});
					});
				});
			}
		}
		
		/// <summary>
		/// Records the pressed node in MapHistory and disables the level's nodes. The pressed node
		/// gets true as the second ToggleNode argument.
		/// </summary>
		public void OnNodePressed() {
			MapLevelNodes currentLevel = mapLevelNodes[mapHandler.CurrentAreaLevelIndex];
			Node currentNode = currentLevel.nodes[mapHandler.CurrentNodeIndex];
			
			mapHandler.MapHistory.SetVisitedNode(currentNode.AreaLevelIndex, currentNode.NodeIndex, currentNode.GetInfoNode(), false);
			
			for (int i = 0; i < currentLevel.nodes.Count; i++) {
				if (currentLevel.nodes[i] == currentNode) {
					Debug.Log("currentMapLevel.nodes[i] == currentNode -> i = " + i);
					currentLevel.nodes[i].ToggleNode(false, true);
				}
				else
					currentLevel.nodes[i].ToggleNode(false, false);
			}

			// A shop also disables the next level's nodes.
			if (currentNode.GetNodeEnum() == NodeEnum.SHOP) {
				int nextLevelIndex = mapHandler.CurrentAreaLevelIndex + 1;
				MapLevelNodes nextMapLevel = mapLevelNodes[nextLevelIndex];
				for (int i = 0; i < nextMapLevel.nodes.Count; i++) {
					nextMapLevel.nodes[i].ToggleNode(false, false);
				}
			}

			// Lights the path from the node visited one level earlier to this one. At level 0,
			// GetVisitedNode(-1) returns -1.
			int currentLevelIndex = mapHandler.CurrentAreaLevelIndex;
			int rowIndex = mapHandler.MapHistory.GetVisitedNode(currentLevelIndex - 1);
			int currentNodeIndex = mapHandler.MapHistory.GetVisitedNode(currentLevelIndex);
			mapHandler.MapPaths.GetPath(currentLevelIndex - 1, rowIndex, currentNodeIndex)?.SetHighlight(true);

			saveSystem.SaveMapHistory(true);
		}

		public void OnShowPoolCanvas(PlayerDiceInventoryData playerDiceInventoryData) {
			OpenPanel();
		}
		
		public void OnHideAllDicePanel() {
			ClosePanel();
		}
		
		public void OnInitializeCompanionPreviewPanel() {
			OpenPanel();
		}

		public void OnHideCompanionPreviewPanel() {
			ClosePanel();
		}

		public void OnShowModifiersPanel() {
			OpenPanel();
		}
		public void OnHideModifiersPanel() {
			ClosePanel();
		}
		
		/// <summary>
		/// Presses the back button only when it is visible, no other panel is open, and the map was
		/// opened by toggling.
		/// </summary>
		public void OnEscapePress() {
			if (!backButton.gameObject.activeSelf) 
				return;
			if (isAnyOtherPanelOpened)
				return;
			if (!isOpened)
				return;

			backButton.GetComponent<Button>().onClick.Invoke();
		}

		[Button("Quick scroll to current node")]
		void AnimateScrollToCurrentNode() {
			FetchScrollTarget();
			mapScroll.AnimateScrollToPosition(currentNodeView, GetOnScrollCompleteAction());
		}

		[Button("Slow scroll across the whole map")]
		void AnimateScrollTopBottom() {
			mapScroll.AnimateScrollTopBottom(GetOnScrollCompleteAction());
		}

		[Button("Move to current node")]
		void MoveToCurrentNode() {
            FetchScrollTarget();
			mapScroll.MoveToPosition(currentNodeView, null);
		}

		[Button("Move to previews node")]
		void MoveToPreviewsNode() {
			if (mapHandler.CurrentAreaLevelIndex > -1)
				mapScroll.MoveToPosition(scrollPositions[mapHandler.CurrentAreaLevelIndex], null);
		}
			
		[Button("Scroll to boss")]
		void AnimateScrollToBossNode() {
			mapScroll.AnimateScrollToPosition(bossNodeView, GetOnScrollCompleteAction());
		}

		/// <summary>
		/// Every scroll or fade ending through this callback hands input back to joystick map
		/// navigation.
		/// </summary>
		Action GetOnScrollCompleteAction() {
			return () => {
				CheckJoystickInput();
			};
		}

		void CheckJoystickInput() {
			InputManager.Instance.InitializeMapJoystickInput(this);
		}

		/// <summary>
		/// verticalIndex is a level index into scrollPositions.
		/// </summary>
		public void JoystickScrollToNextVerticalZoomableList(int verticalIndex, Action onScrollCompleteAction) {
			mapScroll.AnimateScrollToPositionJoystick(scrollPositions[verticalIndex], onScrollCompleteAction);
		}

		/// <summary>
		/// In MapState the target is the next level's row, where the choice is pending. An
		/// out-of-range level, such as NO_INDEX, targets layoutBottom. With 5 rows at level 4 in
		/// MapState, index 5 is not below 5, so currentNodeView keeps its previous value.
		/// </summary>
		void FetchScrollTarget() {
			if (mapHandler.CurrentAreaLevelIndex >= 0 && (mapHandler.CurrentAreaLevelIndex <= scrollPositions.Count - 1)) {
                int index = mapHandler.CurrentAreaLevelIndex;
                if (GameStateManager.Instance.CurrentState == GameStateManager.Instance.MapState)
                    index++;

                if (index < scrollPositions.Count)
                {
                    currentNodeView = scrollPositions[index];
                    return;
                }
            }
            else
                currentNodeView = layoutBottom;
		}
	}

	[Serializable]
	public class MapLevelNodes {
		public List<Node> nodes = new();
	}
}
