// Stand-in for two Rewired namespaces that the project imports but takes nothing from (Rewired.Integration.DOTweenPro, Rewired.Utils.Classes.Data).
namespace Rewired.Integration.DOTweenPro
{
    internal static class NamespaceMarker { }
}

namespace Rewired.Utils.Classes.Data
{
    internal static class NamespaceMarker { }
}
