/*
 * Stores, per map area, the ordered list of nodes the player chose, as a Unity asset whose data
 * lives in AreaDatas. Every lookup except GetLastVisitedNode indexes VisitedArea by the area index
 * read from mapHandler, so an entry for that area must already exist. OnResetToStartRunState
 * leaves exactly one empty area. SetupNextAreaAndSaveMapHistory appends one more area and saves it
 * through saveSystem.
 */
using System;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;

namespace Astrea {
	[CreateAssetMenu(fileName = "MapHistory", menuName = "Data/Map/MapHistory")]
	public class MapHistory : ScriptableObject {
		/// <summary>
		/// MapManager compares NO_INDEX with the current area level index to detect that no level
		/// is entered yet, and passes ANY_INDEX to MapPaths.GetPath as a source index.
		/// </summary>
		public const int NO_INDEX  = -1;
		public const int ANY_INDEX = -2;

		/// <summary>
		/// Returns the serialized list itself, so Clear and Add here change AreaDatas directly.
		/// </summary>
		public List<AreaData> VisitedArea => AreaDatas.VisitedAreas;

		[SerializeField] SaveSystem               saveSystem;
		[SerializeField] MapHandler               mapHandler;
		[SerializeField] GalreNia.Events.VoidEvent fetchMapHistoryEvent;

		private int currentAreaIndex => mapHandler.CurrentAreaIndex;	

		/// <summary>
		/// Entry position is expected to equal levelIndex. With three entries, levelIndex 2 returns
		/// without adding unless isAstreaSecondPhase is set.
		/// </summary>
		public void SetVisitedNode(int levelIndex, int visitedNodeIndex, string infoNode, bool isAstreaSecondPhase = false) {
			if (VisitedArea[currentAreaIndex].visitedNodes.Count - 1 == levelIndex && !isAstreaSecondPhase) // Se for a last node, n tem sentido o save de varios indexes nesse node
				return;
			VisitedArea[currentAreaIndex].visitedNodes.Add(new NodeHistoryData(levelIndex, visitedNodeIndex, infoNode));
		}

		public NodeHistoryData GetLastVisitedNode() {
			if (currentAreaIndex < VisitedArea.Count && VisitedArea[currentAreaIndex].visitedNodes.Count > 0) {
				return VisitedArea[currentAreaIndex].visitedNodes[^1];
			}	
			return null;
		}
		
		/// <summary>
		/// Indexes visitedNodes by levelIndex, which only matches a level when entries were added
		/// one per level in order.
		/// </summary>
		public int GetVisitedNode(int levelIndex) {
			if (!IsValidRange(levelIndex))
				return -1;
			return VisitedArea[currentAreaIndex].visitedNodes[levelIndex].nodeIndex;
		}

		public bool IsValidRange(int levelIndex) {
			return levelIndex >= 0 && levelIndex < VisitedArea[currentAreaIndex].visitedNodes.Count;
		}

		[Button("Unvisit All")]
		public void OnResetToStartRunState() {
			VisitedArea.Clear();
			VisitedArea.Add(new AreaData(new List<NodeHistoryData>()));
		}
		
		[Button("NextArea")]
		public void SetupNextAreaAndSaveMapHistory() {
			VisitedArea.Add(new AreaData(new List<NodeHistoryData>()));
			saveSystem.SaveMapHistory(true);
		}
		
		[Button("Fetch History")]
		void FetchMapHistory() {
			fetchMapHistoryEvent?.Raise();
		}
		
		[Button("Load Map History")]
		void LoadMapHistory() {
			saveSystem.LoadMapHistory();
		}

		public AreaDatas AreaDatas;
	}

	[Serializable]
	public class AreaDatas {
		public List<AreaData> VisitedAreas;
	}

	[Serializable]
	public class AreaData {
		public List<NodeHistoryData> visitedNodes;

		public AreaData(List<NodeHistoryData> visitedNodes) {
			this.visitedNodes = visitedNodes;
		}
	}

	[Serializable]
	public class NodeHistoryData {
		public int    levelIndex;
		public int    nodeIndex; // column
		public string infoNode;

		public NodeHistoryData(int levelIndex, int nodeIndex, string infoNode) {
			this.levelIndex = levelIndex;
			this.nodeIndex  = nodeIndex;
			this.infoNode   = infoNode;
		}
	}
}
