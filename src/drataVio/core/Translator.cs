/*
 * Keeps a UI Text translated. While enabled, it listens for localization changes and sets the Text
 * on its GameObject to the entry for _key, upper-cased when _upperCase is set.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

using drataVio.models;


namespace drataVio.core {
	public class Translator : MonoBehaviour {

		public String _key;
		public bool _upperCase;


		void OnEnable() {
			ChangeEventSource<Localization>.Changed += OnLocalizationChanged;
		}
		
		void OnDisable() {
			ChangeEventSource<Localization>.Changed -= OnLocalizationChanged;
		}


		private void OnLocalizationChanged() {
			Refresh();
		}

		private void Refresh() {
			// Both checks throw instead of leaving stale text. A GameObject without a Text
			// component is skipped.
			if(Models.i18n == null) throw new InvalidOperationException("Models.i18n not set on Localization.Changed");
			if(string.IsNullOrEmpty(_key)) throw new ArgumentNullException("_key isn't set for " + this.gameObject.GetPath());

            var text = this.GetComponent<Text>();

            if (text != null)
            {
                text.text = _upperCase ? Models.i18n.Get(_key).ToUpper() : Models.i18n.Get(_key);
            }

		}
	}
}
