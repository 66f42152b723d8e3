/*
 * Map node: it builds its visual through NodeViewFactory from a NodeData, links to the nodes of
 * the next row, and draws pooled NodePath lines that it registers with mapHandler.MapPaths. One of
 * four Initialize methods sets it up, depending on whether the node sits at, before or after a
 * double battle. Most of the linking and path work waits three frames through CoroutineHandler.
 * During play, UpdateIncomingNodes, UpdateOutgoingNodes and ToggleNode switch buttons and
 * highlights as the player moves, and StoreNode returns the node and its paths to PoolHandler.
 */
using System.Collections.Generic;

using UnityEngine;

using UnityEngine.UI;

using GalreNia.Events;

using GalreNia;

using ALVORIX.Singletons;



namespace Astrea

{

    public class Node : MonoBehaviour

    {

        [Header("Variables and Assets")]

        [SerializeField] Vector2 bossNodeSize;

        [SerializeField] Vector2 eventNodeSize;

        [SerializeField] ClearingRewardsList clearingRewardsList;

        [SerializeField] CustomEventSetupsList customEventSetupsList;

        [SerializeField] MapHandler mapHandler;

        [SerializeField] BattleCorruptedAnimalsList battleCorruptedAnimalsList;

        [SerializeField] NodeViewFactory nodeViewFactory;

        [SerializeField] VoidEvent OnNodePressed;



        [Header("Components")]

        [SerializeField] Button nodeButton;

        [SerializeField] GameObject pathPrefab;

        [SerializeField] GameObject nodeViewObj;



        [Header("Connected Nodes")]

        [SerializeField] List<Node> incoming = new List<Node>();

        /// <summary>
        /// BaseInitialize replaces this with the caller's list, so the list object is shared with
        /// the caller.
        /// </summary>
        [SerializeField] List<Node> outgoing = new List<Node>();



        [Header("Runtime")]

        [SerializeField] int nodeIndex;

        [SerializeField] int areaLevelIndex;

        /// <summary>
        /// SetNodeView reads this when it builds a battle view, so it has to be set before any
        /// Initialize call.
        /// </summary>
        public bool isDoubleBattleNode = false;



        [Header("Events")]

        [SerializeField] bool isclickable = true;



        NodeEnum nodeEnum;

        INodeView nodeView;

        string infoNode;



        [SerializeField] List<GameObject> pathGameObjects = new List<GameObject>();



        /// <summary>
        /// Index of the node this one was entered from; -1 means it hasn't been looked up yet.
        /// </summary>
        int incomingNodeIndex = -1;



        public List<Node> Outgoing => outgoing;



        public int NodeIndex { get => nodeIndex; }

        public int AreaLevelIndex { get => areaLevelIndex; }



        public NodeEnum GetNodeEnum() => nodeEnum;

        public string GetInfoNode() => infoNode;



        public void SetCurrentHighlight(bool isCurrentHighlighted)

        {

            nodeView?.SetCurrentHighlight(isCurrentHighlighted);

        }



        public void SetHighlight(bool isHighlighted)

        {

            nodeView?.SetVisitedHighlight(isHighlighted);

        }



        public void SetClickable(bool value)

        {

            isclickable = value;

        }



        /// <summary>
        /// Shared setup for every Initialize variant. It stores the indices, disables the button
        /// and glow, builds the view, then gives the view its row index for visited comparisons.
        /// </summary>
        private void BaseInitialize(int nodeIndex, int areaLevelIndex, NodeData nodeData, List<Node> outgoing)

        {

            this.nodeIndex = nodeIndex;

            this.areaLevelIndex = areaLevelIndex;

            this.outgoing = outgoing;



            ToggleNode(false, false);

            SetNodeView(nodeData);



            nodeView?.SetRowIndex(areaLevelIndex);

        }



        public void InitializeDefault(int nodeIndex, int areaLevelIndex, NodeData nodeData, List<Node> outgoing)

        {

            BaseInitialize(nodeIndex, areaLevelIndex, nodeData, outgoing);



            AddOutgoingNodePathsDefault(outgoing);

        }



        public void InitializeDoubleBattle(int nodeIndex, int areaLevelIndex, NodeData nodeData, List<Node> outgoing)

        {

            BaseInitialize(nodeIndex, areaLevelIndex, nodeData, outgoing);



            // The double-battle node only registers itself as incoming on the next row. The lines
            // to and from it are drawn by the InitializeBeforeDoubleBattle and
            // InitializeAfterDoubleBattle nodes.
            InvokeAlternatives.InvokeAfterMultipleFrames(CoroutineHandler.Instance, 3, (() => { foreach (Node node in outgoing) node.AddToIncomingNodes(this); }));

        }



        public void InitializeBeforeDoubleBattle(int nodeIndex, int areaLevelIndex, NodeData nodeData, List<Node> outgoing, List<Node> levelNodes)

        {

            BaseInitialize(nodeIndex, areaLevelIndex, nodeData, outgoing);



            InvokeAlternatives.InvokeAfterMultipleFrames(CoroutineHandler.Instance, 3, (() =>

            {

                foreach (Node node in outgoing)

                {

                    node.AddToIncomingNodes(this);

                }



                // Draws one line from this node to just below the midpoint of the next row. It is
                // linked with ANY_INDEX as the target, so MapPaths.GetPath finds it whichever next
                // node is chosen.
                AddOutgoingNodePathLerped(areaLevelIndex, outgoing, false).SetLink(areaLevelIndex, nodeIndex, MapHistory.ANY_INDEX);

            }));

        }



        public void InitializeAfterDoubleBattle(int nodeIndex, int areaLevelIndex, NodeData nodeData, List<Node> incoming, List<Node> outgoing, List<Node> levelNodes)

        {

            BaseInitialize(nodeIndex, areaLevelIndex, nodeData, outgoing);



            InvokeAlternatives.InvokeAfterMultipleFrames(CoroutineHandler.Instance, 3, (() =>

            {

                foreach (Node node in outgoing)

                {

                    node.AddToIncomingNodes(this);

                }



                // Draws one line from just above the midpoint of the previous row into this node,
                // stored under the previous level with ANY_INDEX as the source.
                // AddOutgoingNodePathsDefault then waits another three frames of its own before
                // drawing the ordinary outgoing lines.
                AddIncomingNodePathLerped(areaLevelIndex - 1, incoming).SetLink(areaLevelIndex - 1, MapHistory.ANY_INDEX, nodeIndex);



                AddOutgoingNodePathsDefault(outgoing);

            }));

        }



        /// <summary>
        /// After three frames, draws one straight pooled line per outgoing node and registers each
        /// under this node's level with exact from and to indices.
        /// </summary>
        private void AddOutgoingNodePathsDefault(List<Node> outgoing)

        {

            Transform transf = transform;

            InvokeAlternatives.InvokeAfterMultipleFrames(CoroutineHandler.Instance, 3, (() =>

            {

                foreach (Node node in outgoing)

                {

                    node.AddToIncomingNodes(this);



                    var pathObj = PoolHandler.Instance.GetObject(pathPrefab.name, transf);

                    pathGameObjects.Add(pathObj);

                    // Points are local to the path, which is parented to this node. The start is
                    // the origin; the end is the world offset to the target, with z dropped, times
                    // 100. An offset of (1.5, 2) gives (150, 200, 0).
                    Vector3[] points = { Vector3.zero, (Vector2)(node.transform.position - transf.position) * 100f };

                    var path = pathObj.GetComponent<NodePath>();

                    path.SetPositions(points);

                    path.SetLink(areaLevelIndex, nodeIndex, node.nodeIndex);

                    mapHandler.MapPaths.AddPath(areaLevelIndex, path);

                }

            }));

        }



        /// <summary>
        /// Draws one line between this node and the midpoint of the first and last listed nodes,
        /// shifted 140 units. Going out, it ends below that midpoint; with afterDoubleBattle, it
        /// starts above it. With scaled offsets (-200, 300) and (200, 300), the outgoing end is (0,
        /// 160). The list needs at least one node.
        /// </summary>
        private NodePath AddOutgoingNodePathLerped(int pathLevel, List<Node> outgoing, bool afterDoubleBattle)

        {

            Transform transf = transform;

            Vector3 originPos = transf.position;

            Vector3 outgoingFirstNodeDir = (outgoing[0].transform.position - originPos) * 100f;

            Vector3 outgoingLastNodeDir = (outgoing[outgoing.Count - 1].transform.position - originPos) * 100f;



            var pathObj = PoolHandler.Instance.GetObject(pathPrefab.name, transf);

            pathGameObjects.Add(pathObj);

            Vector3[] pathPoints = new Vector3[2];

            if (afterDoubleBattle)

            {

                pathPoints[0] = Vector3.Lerp(outgoingFirstNodeDir, outgoingLastNodeDir, .5f) + Vector3.up * 140f;

                pathPoints[1] = Vector3.zero;

            }

            else

            {

                pathPoints[0] = Vector3.zero;

                pathPoints[1] = Vector3.Lerp(outgoingFirstNodeDir, outgoingLastNodeDir, .5f) + Vector3.up * -140f;

            }

            var path = pathObj.GetComponent<NodePath>();

            path.SetPositions(pathPoints);

            path.RowLevelIndex = pathLevel;

            mapHandler.MapPaths.AddPath(pathLevel, path);



            return path;

        }



        private NodePath AddIncomingNodePathLerped(int pathLevel, List<Node> incoming)

        {

            return AddOutgoingNodePathLerped(pathLevel, incoming, true);

        }



        /// <summary>
        /// Clears any old view under nodeViewObj and asks the factory for the one that matches the
        /// node type. Boss and corrupted-oracle nodes use the first corrupted animal of their
        /// battle package, and other types get a default view labelled "Node".
        /// </summary>
        private void SetNodeView(NodeData nodeData)

        {

            nodeView = null;

            nodeViewFactory.ClearNodeViews(nodeViewObj);

            // infoNode starts as the reward id, and the boss branch sets it to the animal name.
            // Whenever a view exists, it ends up as the view data's name, and the GameObject takes
            // the view's name.
            infoNode = nodeData.Reward;

            nodeEnum = nodeData.NodeEnum;



            if (nodeData.NodeEnum == NodeEnum.REWARD || nodeData.NodeEnum == NodeEnum.SHOP)

            {

                ClearingReward reward = clearingRewardsList.GetClearingReward(nodeData.Reward);

                nodeView = nodeViewFactory.CreateViewFromRewardOrShop(reward, nodeViewObj);

            }

            else if (nodeData.NodeEnum == NodeEnum.BATTLENORMAL || nodeData.NodeEnum == NodeEnum.BATTLEHARD)

            {

                nodeView = nodeViewFactory.CreateViewBattle(nodeData.NodeEnum, isDoubleBattleNode, nodeViewObj);

            }

            else if (nodeData.NodeEnum == NodeEnum.BATTLECORRUPTEDORACLE)

            {

                CorruptedAnimalData corruptedAnimal = battleCorruptedAnimalsList.GetEnemyPackage(nodeData.BattlePackage).CorruptedAnimals[0];

                nodeView = nodeViewFactory.CreateViewCorruptedOracle(corruptedAnimal, nodeViewObj);

            }

            else if (nodeData.NodeEnum == NodeEnum.BATTLEBOSS)

            {

                CorruptedAnimalData corruptedAnimal = battleCorruptedAnimalsList.GetEnemyPackage(nodeData.BattlePackage).CorruptedAnimals[0];

                infoNode = corruptedAnimal.name;

                nodeView = nodeViewFactory.CreateViewBoss(corruptedAnimal, nodeViewObj);

            }



            else if (nodeData.NodeEnum == NodeEnum.EVENT)

            {

                nodeView = nodeViewFactory.CreateViewEvent(nodeViewObj);

            }

            else if (nodeData.NodeEnum == NodeEnum.NOTRANDOMEVENT)

            {

                var buttonSetup = customEventSetupsList.GetCustomEventSetups(nodeData.Event) as ButtonCustomEventSetup;

                nodeView = nodeViewFactory.CreateViewNotRandomEvent(buttonSetup, nodeViewObj);

            }

            else // Default

            {

                nodeView = nodeViewFactory.CreateDefaultNodeView("Node", nodeViewObj);

            }



            if (nodeView != null)

            {

                gameObject.name = nodeView.GetName();

                infoNode = nodeView.GetData().name;

            }

        }



        public void AddToIncomingNodes(Node node)

        {

            incoming.Add(node);

        }



        /// <summary>
        /// Opens the next row: each outgoing node becomes clickable and glows. This node is
        /// switched off, except a shop, which stays clickable and glowing.
        /// </summary>
        public void UpdateOutgoingNodes()

        {

            for (int i = 0; i < outgoing.Count; i++)

            {

                outgoing[i].ToggleNode(true, true);

            }



            if (nodeEnum != NodeEnum.SHOP)

            {

                ToggleNode(false, false);

            }

            else

            {

                ToggleNode(true, true);

            }

        }



        /// <summary>
        /// Disables every incoming node and marks as visited the one the player came from. If the
        /// map is currently at this node's row, that is the node history recorded for the row
        /// before; otherwise it is the map handler's current node.
        /// </summary>
        public void UpdateIncomingNodes()

        {

            // Looked up once; later calls reuse the value until StoreNode sets it back to -1.
            if (incomingNodeIndex == -1)

            {

                if (mapHandler.CurrentAreaLevelIndex == areaLevelIndex)

                {

                    incomingNodeIndex = mapHandler.MapHistory.GetVisitedNode(areaLevelIndex - 1);

                }

                else

                {

                    incomingNodeIndex = mapHandler.CurrentNodeIndex;

                }

            }



            if (incoming != null && incoming.Count > 0)

            {

                for (int i = 0; i < incoming.Count; i++)

                {

                    incoming[i].ToggleNode(false, false);



                    if (incoming[i].NodeIndex == incomingNodeIndex)

                    {

                        incoming[i].SetHighlight(true);

                    }

                }

            }

        }



        /// <summary>
        /// Presses are ignored while SetClickable has turned clicking off.
        /// </summary>
        public void NodePressed()

        {

            if (isclickable)

            {

                // SFX onPressNode

                nodeView.GetData().PlayOnNodePressedSFX();



                // Runs before mapHandler.NodePressed, so the incoming node comes from the map
                // handler's state as it was before this press.
                UpdateIncomingNodes();

                mapHandler.NodePressed(nodeIndex, areaLevelIndex);

                OnNodePressed.Raise();



                // For rewards that keep the player on the map, the node is disabled three frames
                // later, on this node's own coroutine.
                if (mapHandler.CurrentReward != null && mapHandler.CurrentReward.DontGoToBattleScene)

                {

                    InvokeAlternatives.InvokeAfterMultipleFrames(this, 3, (() =>

                    {

                        ToggleNode(false, false);

                    }));

                }

            }

        }



        /// <summary>
        /// toggle sets whether the button can be pressed and toggleGlow sets the view's current
        /// highlight; on icon views, turning the glow on also clears the visited look.
        /// </summary>
        public void ToggleNode(bool toggle, bool toggleGlow)

        {

            nodeButton.interactable = toggle;

            nodeView?.SetCurrentHighlight(toggleGlow);

        }



        public void ToggleGlow(bool toggleGlow)

        {

            nodeView?.SetCurrentHighlight(toggleGlow);

        }



        /// <summary>
        /// Clears the links, then hands each path object and finally the node itself to
        /// PoolHandler.StoreObject. The path list is emptied only after they are stored.
        /// </summary>
        public void StoreNode()

        {

            incomingNodeIndex = -1;

            incoming.Clear();

            outgoing.Clear();

            pathGameObjects.InteractThroughItems((obj) => { PoolHandler.Instance.StoreObject(obj); });

            PoolHandler.Instance.StoreObject(gameObject);

            pathGameObjects.Clear();

        }



        public void ToggleActionDescriptionPanel(bool value)

        {

            // The panel opens only for a node that is currently highlighted; any other request
            // closes it.
            if (nodeView.IsCurrentlyHighlighted() & value)

            {

                nodeView.ToggleActionDescriptionPanel(true);

            }

            else

            {

                nodeView.ToggleActionDescriptionPanel(false);

            }

        }

    }

}
