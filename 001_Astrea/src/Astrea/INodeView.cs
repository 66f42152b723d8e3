/*
 * Declares what a node view exposes: its data and name, its visited and current highlights, its
 * row index and a toggle for its action description panel.
 */
namespace Astrea
{
    public interface INodeView
    {
        void SetData(NodeViewData data);
        NodeViewData GetData();
        void SetName(string name);
        string GetName();
        void SetVisitedHighlight(bool wasVisited);
        void SetCurrentHighlight(bool isCurrent);
        void SetRowIndex(int index);
        void ToggleActionDescriptionPanel(bool value);
        bool IsCurrentlyHighlighted();
    }
}
