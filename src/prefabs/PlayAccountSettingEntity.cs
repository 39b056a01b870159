/*
 * Shows the link between the user's account and a platform play account and manages it. The row is
 * redrawn from Models.user.hasPlayAccount on each User change, and a click links the account
 * through the platform helper.
 */
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;

namespace prefabs
{
    public class PlayAccountSettingEntity : MonoBehaviour
    {
        public Color buttonColorOn;
        public Color buttonColorOff;

        public Image icon;
        public Sprite googlePlayIcon;
        public Sprite gameCenterIcon;

        public Text labelText;
        public Text buttonText;
        public Image buttonImage;

        public GameObject headline;
        public GameObject button;

        void OnEnable()
        {
            ChangeEventSource<User>.Changed += OnUserChanged;
        }

        void OnDisable()
        {
            ChangeEventSource<User>.Changed -= OnUserChanged;
        }

        void OnUserChanged()
        {
            Refresh();
        }

        void Refresh()
        {
            // The headline and button are switched back on at every refresh, and the icon and
            // label always use the Google Play variants.
            headline.SetActive( true );
            button.SetActive( true );

            buttonImage.color = Models.user.hasPlayAccount
                ? buttonColorOn
                : buttonColorOff;

            buttonText.text = Models.user.hasPlayAccount
                ? Models.i18n.Get( "connected" )
                : Models.i18n.Get( "connect" );

            icon.sprite = googlePlayIcon;

            labelText.text = Models.i18n.Get( "setting_playAccountGooglePlay" );
        }

        public void OnButtonClick()
        {
            Sound.BUTTON.Play();

            if( Models.user.hasPlayAccount ) return;
     
            var playPlatform = PlayPlatformHelper.GetPlayPlatform();

            // When no play platform is available, the click does nothing.
            if( playPlatform == null ) return;

            // Linking needs an active platform sign-in; without one the player is told they are
            // not connected.
            if( playPlatform.IsConnected() )
            {
                playPlatform.LinkAccount();
            }
            else
            {
                Dialog.Ok( Models.i18n.Get( "googlePlayNotConnectedTitle" ),
                    Models.i18n.Get( "googlePlayNotConnectedText" ) );
            }
        }
    }
}
