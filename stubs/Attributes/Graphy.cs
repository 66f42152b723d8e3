// Stand-in for Graphy (Tayx.Graphy): the manager type whose enums the project's Graphy UI interfaces name.
namespace Tayx.Graphy
{
    public class GraphyManager : UnityEngine.MonoBehaviour
    {
        public enum ModuleState { }
        public enum ModulePosition { }
    }
}
