/*
 * Loads, saves and formats translated texts for the two-letter language code of the current
 * culture. Reading tries a versioned cache file first, then a bundled text asset, and uses an
 * empty table if neither exists. When a key is missing, TryGet returns null and Get returns "#"
 * plus the key. Formatted lookups take name/value pairs and replace each "&&name&&" marker in the
 * text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using drataVio.core;
using Newtonsoft.Json;
using UnityEngine;

namespace drataVio.models {
	public sealed class Localization: ChangeEventSource<Localization> {
		/// <summary>
		/// The app version is part of the file name, so a cache saved by another version has a
		/// different name and is not found by Load; {0} takes the language code.
		/// </summary>
		private static readonly string SERIALIZATION_FILE = "i18n_{0}-" + App.APP_VERSION + ".data";
		private static readonly string ALL_SERIALIZATION_FILES = "i18n*.data";
		
		public Dictionary<string, string> texts;

		[JsonConstructor]
		public Localization(Dictionary<string, string> texts, int version) {
			this.texts = texts;
			this.version = version;
		}

		override public Models.Types type {
			get {
				return Models.Types.i18n;
			}
		}

		public static Localization TryReadFromFile() {
			var file = String.Format(SERIALIZATION_FILE, App.Culture.TwoLetterISOLanguageName);
			var localization = new FileSerializer<Localization>().Load(file);
			if (localization == null) {
				var localizationAsset = Resources.Load<TextAsset>(
					"Localization/i18n_" + App.Culture.TwoLetterISOLanguageName
				);
				var texts = localizationAsset == null ?
					new Dictionary<string, string>() :
					JsonConvert.DeserializeObject<Dictionary<string, string>>(localizationAsset.text);
				return new Localization(texts, 0);
			}
			return localization;
		}
		
		public void SaveToFile() {
			var file = String.Format(SERIALIZATION_FILE, App.Culture.TwoLetterISOLanguageName);
			new FileSerializer<Localization>().SaveOne(file, ALL_SERIALIZATION_FILES, this);
		}
		
		public string Get(string key) {
			return TryGet(key) ?? "#" + key;
		}

		public string Get(string key, params object[] args) {
			return TryGet(key, args) ?? "#" + key;
		}

		public string TryGet(string key) {
			string value;
			return texts.TryGetValue(key, out value) ? value : null;
		}
		
		public string TryGet(string key, params object[] args) {
			string pattern;
			if (!texts.TryGetValue(key, out pattern)) {
				return null;
			}
			// Arguments must come in name/value pairs, so an odd count is logged and gives
			// "#ERROR#" plus the key. For example, Get("x", "value", 5) turns "&&value&&" into
			// "5". A pair with a non-string name or a null value gives the same error result.
			if ((args.Length & 1) == 1) {
				Debug.LogError("Get(" + key + ") w/ invalid args = " + JsonConvert.SerializeObject(args));
				return "#ERROR#" + key;
			}
			var res = new StringBuilder(pattern);
			for (int i = 0, e = args.Length; i < e; i += 2) {
				if ((args[i] as string) == null || args[i + 1] == null) {
					Debug.LogError("Get(" + key + ") w/ invalid args = " + JsonConvert.SerializeObject(args));
					return "#ERROR#" + key;
				}
				res.Replace("&&" + args[i] + "&&", args[i + 1].ToString());
			}
			return res.ToString();
		}
	}
}
