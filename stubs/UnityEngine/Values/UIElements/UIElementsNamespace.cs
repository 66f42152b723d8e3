// Stand-in for the UnityEngine.UIElements namespace: the project names it in `using` lines only, so it holds nothing usable.
namespace UnityEngine.UIElements
{
    internal static class UIElementsNamespace { }
}
