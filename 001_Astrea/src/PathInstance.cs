/*
 * Shows a map node's icon and stores that node's view data, which later fills a description panel
 * that shows only the name.
 */
using UnityEngine;
using UnityEngine.UI;
using Astrea;

public class PathInstance : ZoomableInstance
{
    [Header("Components")]
    [SerializeField] private Image pathImage;
    private NodeViewData _pathData;
    public NodeViewData PathData => _pathData;

    /// <summary>
    /// Call this before InitializeActionDescriptionPanel, which reads the stored data.
    /// </summary>
    public void Initialize(NodeViewData nodeViewData)
    {
        pathImage.sprite = nodeViewData.Icon;
        _pathData = nodeViewData;
    }

    public override void InitializeActionDescriptionPanel()
    {
        actionDescriptionPanel.InitializeOnlyNameActionDescriptionPanel(_pathData);
    }
}
