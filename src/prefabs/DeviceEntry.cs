/*
 * Renders one row per registered user device inside an infinite scroller and lets the player
 * rename or delete it. DeviceManager fetches the device list and passes it to DeviceScroller, and
 * each entry receives its device through SetData. Entries reach the manager through the scroller's
 * deviceManager property, which the manager sets in Awake. After a rename or delete they call its
 * Refresh, so the whole list is fetched again. The current device is highlighted and cannot be
 * deleted, and the rename editor never opens for WebGL devices.
 */
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class DeviceEntry : InfiniteScroller<GetDevices.UserDevice>.Entry
    {
        static readonly Color otherDevice = new Color32( 235, 235, 235, 255 );
        static readonly Color currentDevice = new Color32( 98, 211, 255, 255 );

        public Text deviceName;
        public GameObject editContainer;
        public InputField newName;
        public Text description;

        public Button buttonDelete;
        public Button buttonRename;

        public Image editorIcon;
        public Image androidIcon;
        public Image iosIcon;
        public Image winIcon;
        public Image macIcon;
        public Image webglIcon;

        DeviceManager _deviceManager;
        GetDevices.UserDevice _device;

        public override void Init( InfiniteScroller scroller )
        {
            // This relies on the scroller being a DeviceScroller whose deviceManager was set by
            // DeviceManager.Awake.
            _deviceManager = ( scroller as DeviceScroller ).deviceManager;
        }

        public override void SetData( GetDevices.UserDevice data )
        {
            _device = data;
            // The label and the rename field both start from the stored name.
            newName.text = deviceName.text = _device.name;
            description.text = _device.model;

            // A matching token marks this row as the device running the app.
            if( _device.token == App.instance.deviceIdentifier.GetToken() )
            {
                deviceName.color = currentDevice;
                description.color = currentDevice;

                buttonDelete.SetActive( false );
            }
            else
            {
                deviceName.color = otherDevice;
                description.color = otherDevice;

                // Other devices get a delete button unless they are WebGL players.
                buttonDelete.SetActive( _device.platformID != RuntimePlatform.WebGLPlayer );
            }

            SetPlatformIcon( _device );
        }

        void SetPlatformIcon( GetDevices.UserDevice device )
        {
            // All icons are hidden first so that, when SetData runs again on this row, only the
            // new platform's icon is left visible.
            editorIcon.SetActive( false );
            androidIcon.SetActive( false );
            iosIcon.SetActive( false );
            winIcon.SetActive( false );
            macIcon.SetActive( false );
            webglIcon.SetActive( false );

            switch( device.platformID )
            {
                case RuntimePlatform.OSXPlayer:
                    macIcon.gameObject.SetActive( true );
                    break;
                case RuntimePlatform.WindowsPlayer:
                    winIcon.gameObject.SetActive( true );
                    break;
                case RuntimePlatform.Android:
                    androidIcon.gameObject.SetActive( true );
                    break;
                case RuntimePlatform.IPhonePlayer:
                    iosIcon.gameObject.SetActive( true );
                    break;
                case RuntimePlatform.WebGLPlayer:
                    webglIcon.gameObject.SetActive( true );
                    break;
                // Any platform not listed above falls back to the editor icon.
                default:
                    editorIcon.gameObject.SetActive( true );
                    break;
            }
        }

        public void OnEditDeviceNameClick()
        {
            Sound.BUTTON.Play();
            editContainer.SetActive( _device.platformID != RuntimePlatform.WebGLPlayer );
        }

        public void OnCancelRenameDeviceClick()
        {
            Sound.BUTTON.Play();
            editContainer.SetActive( false );
            // Cancelling throws away the typed text by restoring the device's current name.
            newName.text = _device.name;
        }

        public void OnSubmitDeviceNameClick()
        {
            Sound.BUTTON.Play();

            // The length check applies to the trimmed text.
            var trimmedName = newName.text.Trim();

            // The trimmed name must be 3 to 32 characters long: "  ab  " trims to "ab", which has
            // length 2 and is rejected.
            if( ( trimmedName.Length < 3 ) || ( trimmedName.Length > 32 ) )
            {
                Dialog.Ok( Models.i18n.Get( "error" ), Models.i18n.Get( "deviceName.minLengthError" ) );
                return;
            }

            // The trimmed name is sent, and on success the editor closes and the manager fetches
            // the full device list again.
            new RenameDevice( new ActionButton( buttonRename ), _device, trimmedName ).Run( r =>
            {
                editContainer.SetActive( false );
                _deviceManager.Refresh();
            } );
        }

        public void OnDeleteDeviceClick()
        {
            Sound.BUTTON.Play();
            Dialog.YesNo( Models.i18n.Get( "deleteDeviceTitle" ),
                    Models.i18n.Get( "deleteDeviceText" ),
                        () =>
                        {
                            // Deletion runs only after the Yes answer, and the list is then
                            // fetched again rather than this row being removed locally.
                            new DeleteDevice( new ActionButton( buttonDelete ), _device ).Run( r =>
                                {
                                    _deviceManager.Refresh();
                                } );
                        } );
        }
    }

    public class DeviceManager : MonoBehaviour
    {
        public DeviceScroller deviceScroller;

        void Awake()
        {
            deviceScroller.deviceManager = this;
        }

        void OnEnable()
        {
            Refresh();
        }

        public void Refresh()
        {
            // The scroller stays hidden while GetDevices is pending and is shown again together
            // with the new data.
            deviceScroller.SetActive( false );
            new GetDevices().Run( result =>
                {
                    deviceScroller.SetData( result.devices );
                    deviceScroller.SetActive( true );
                } );
        }

        public void OnToggleClick()
        {
            Sound.BUTTON.Play();
            // Switching to active fires OnEnable, which fetches the list again.
            gameObject.SetActive( !gameObject.activeSelf );
        }
    }

    public sealed class DeviceScroller : InfiniteScroller<GetDevices.UserDevice>
    {
        public DeviceManager deviceManager { get; set; }

        public DeviceScroller()
        {
        }
    }
}
