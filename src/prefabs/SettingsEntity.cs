/*
 * A generic on/off row bound to a named setting. settingName selects the Settings entry and builds
 * the localization key for the label, and the button toggles that setting. The row is redrawn
 * whenever the setting reports a change or the localization changes.
 */
using drataVio.models;
using drataVio.models.types;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class SettingsEntity : MonoBehaviour
    {
        public Color buttonColorOn;
        public Color buttonColorOff;
        public string settingName;
        public Text labelText;
        public Text buttonText;
        public Image buttonImage;

        Settings _setting;

        void OnEnable()
        {
            // The entry is cached so that OnDisable unsubscribes from the same instance it
            // subscribed to.
            _setting = Settings.instance[settingName];
            _setting.Changed += OnSettingChanged;
            ChangeEventSource<Localization>.Changed += OnLocalizationChanged;
        }

        void OnDisable()
        {
            _setting.Changed -= OnSettingChanged;
            ChangeEventSource<Localization>.Changed -= OnLocalizationChanged;
        }

        void OnLocalizationChanged()
        {
            Refresh();
        }

        void OnSettingChanged( bool isEnabled )
        {
            Refresh();
        }

        protected virtual void Refresh()
        {
            var isEnabled = _setting.IsEnabled();

            buttonImage.color = isEnabled
                ? buttonColorOn
                : buttonColorOff;

            buttonText.text = isEnabled
                ? Models.i18n.Get( "on" )
                : Models.i18n.Get( "off" );
					
			// The label key is built from settingName; for example, "push" looks up
			// "setting_push".
			labelText.text = Models.i18n.Get( "setting_" + settingName );
        }

        public void OnButtonClick()
        {
            Sound.BUTTON.Play();
            // Only OnSettingChanged or OnLocalizationChanged redraw the row; the click itself does
            // not.
            _setting.ToggleValue();
        }
    }
}
