/*
 * Lets a caller push a GraphyManager.ModuleState to an implementer, along with a silentUpdate
 * flag.
 */
namespace Tayx.Graphy.UI {
	public interface IModifiableState {
		void SetState(GraphyManager.ModuleState newState, bool silentUpdate);
	}
}
