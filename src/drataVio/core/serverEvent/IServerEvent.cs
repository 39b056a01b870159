/*
 * Single-method contract for an event that runs its effect when Fire is called.
 */
namespace drataVio.core.serverEvent {
	public interface IServerEvent {
		void Fire();
	}
}
