/*
 * Settings page that supplies its localized title and collapses the device list each time it is
 * enabled.
 */
using drataVio.core;
using drataVio.models;

namespace prefabs
{
    public class SettingsPage : Page
    {
        public DeviceManager deviceManager;

        public override string GetTitle()
        {
            return Models.i18n.Get( "settings" );
        }

        void OnEnable()
        {
            deviceManager.SetActive( false );
        }
    }
}
