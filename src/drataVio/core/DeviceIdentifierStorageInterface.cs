/*
 * Storage for a per-device token, with a conditional update, a same-device check, a read and a
 * delete.
 */
namespace drataVio.core {
	public interface DeviceIdentifierStorageInterface {
		bool MaybeUpdate(DeviceIdentifier deviceIdentifier, string newToken);

		bool IsSameDevice();

		string GetToken();

		void Delete();
	}
}
