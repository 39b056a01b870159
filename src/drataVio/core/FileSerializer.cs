using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace drataVio.core {
	/// <summary>
	/// Keeps one object as a JSON file under Application.persistentDataPath.
	/// </summary>
	public sealed class FileSerializer<T> where T : class {
		/// <summary>
		/// Null when the file is missing or does not parse.
		/// </summary>
		public T Load(string file) {
			var path = Path.Combine(Application.persistentDataPath, file);
			if (!File.Exists(path)) {
				return null;
			}
			try {
				return JsonConvert.DeserializeObject<T>(File.ReadAllText(path));
			} catch (Exception e) when (e is JsonException || e is IOException) {
				Debug.LogException(e);
				return null;
			}
		}

		/// <summary>
		/// Writes obj to file and deletes every other file matching the wildcard, e.g. the copies
		/// an older app version left.
		/// </summary>
		public void SaveOne(string file, string wildcard, T obj) {
			var dir = Application.persistentDataPath;
			Directory.CreateDirectory(dir);
			var path = Path.Combine(dir, file);
			File.WriteAllText(path, JsonConvert.SerializeObject(obj));
			foreach (var other in Directory.GetFiles(dir, wildcard)) {
				if (Path.GetFileName(other) != file) {
					File.Delete(other);
				}
			}
		}
	}
}
