using System.Collections.Generic;
using UnityEngine;

namespace drataVio.core {
	/// <summary>
	/// What initApp tells the server about this device, and the device token the server hands
	/// out, kept in DataStore together with the udid it was issued for.
	/// </summary>
	public sealed class DeviceIdentifier {
		private readonly DeviceIdentifierStorageInterface _storage;

		private DeviceIdentifier() {
			_storage = new DataStoreStorage(this);
		}

		public static DeviceIdentifier Get() {
			return new DeviceIdentifier();
		}

		public string GetUdid() {
			return SystemInfo.deviceUniqueIdentifier;
		}

		public string GetUdidType() {
			return "deviceUniqueIdentifier";
		}

		public string GetPlatformName() {
			return Application.platform.ToString();
		}

		public Dictionary<string, string> GetAdditionalDeviceInfos() {
			return new Dictionary<string, string> {
				{ "model", SystemInfo.deviceModel },
				{ "os", SystemInfo.operatingSystem },
				{ "memory", SystemInfo.systemMemorySize.ToString() }
			};
		}

		/// <summary>
		/// Empty until the server has issued a token; a token stored for another udid (e.g. data
		/// restored onto a new device) is dropped.
		/// </summary>
		public string GetToken() {
			if (_storage.IsSameDevice()) {
				return _storage.GetToken();
			}
			_storage.Delete();
			return string.Empty;
		}

		public bool MaybeUpdate(string newToken) {
			return _storage.MaybeUpdate(this, newToken);
		}

		private sealed class DataStoreStorage : DeviceIdentifierStorageInterface {
			private const string TOKEN_KEY = "deviceToken";
			private const string UDID_KEY = "deviceTokenUdid";

			private readonly DeviceIdentifier _device;

			public DataStoreStorage(DeviceIdentifier device) {
				_device = device;
			}

			public bool MaybeUpdate(DeviceIdentifier deviceIdentifier, string newToken) {
				if (string.IsNullOrEmpty(newToken) || (IsSameDevice() && newToken == GetToken())) {
					return false;
				}
				DataStore.SetString(TOKEN_KEY, newToken);
				DataStore.SetString(UDID_KEY, deviceIdentifier.GetUdid());
				return true;
			}

			public bool IsSameDevice() {
				return DataStore.GetString(UDID_KEY) == _device.GetUdid();
			}

			public string GetToken() {
				return DataStore.GetString(TOKEN_KEY);
			}

			public void Delete() {
				DataStore.DeleteKey(TOKEN_KEY);
				DataStore.DeleteKey(UDID_KEY);
			}
		}
	}
}
