/*
 * Lets a caller move an implementer to a GraphyManager.ModulePosition.
 */
namespace Tayx.Graphy.UI {
	public interface IMovable {
		void SetPosition(GraphyManager.ModulePosition newModulePosition);
	}
}
