using UnityEngine;

namespace drataVio.core {
	/// <summary>
	/// Small values kept on the device between starts (language, tutorial flags, device token),
	/// written through at once.
	/// </summary>
	public static class DataStore {
		public static string GetString(string key, string defaultValue = "") {
			return PlayerPrefs.GetString(key, defaultValue);
		}

		public static void SetString(string key, string value) {
			PlayerPrefs.SetString(key, value);
			PlayerPrefs.Save();
		}

		public static int GetInt(string key, int defaultValue = 0) {
			return PlayerPrefs.GetInt(key, defaultValue);
		}

		public static void SetInt(string key, int value) {
			PlayerPrefs.SetInt(key, value);
			PlayerPrefs.Save();
		}

		public static void DeleteKey(string key) {
			PlayerPrefs.DeleteKey(key);
			PlayerPrefs.Save();
		}
	}
}
