/*
 * Shows whether the account is linked to Facebook, and if it is not, links it by fetching a
 * Facebook access token and sending it as new credentials. The row's color and button text follow
 * Models.user.hasFacebook and are redrawn on each User change.
 */
using drataVio;
using drataVio.core.actions;
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class FacebookSettingEntity : MonoBehaviour
    {
        public Color buttonColorOn;
        public Color buttonColorOff;
        public Text labelText;
        public Text buttonText;
        public Image buttonImage;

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
            buttonImage.color = Models.user.hasFacebook
                ? buttonColorOn
                : buttonColorOff;

            buttonText.text = Models.user.hasFacebook
                ? Models.i18n.Get( "connected" )
                : Models.i18n.Get( "connect" );

            labelText.text = Models.i18n.Get( "setting_facebook" );
        }

        public void OnButtonClick()
        {
            Sound.BUTTON.Play();

            // Once the account is linked, the button does nothing.
            if( Models.user.hasFacebook ) return;

            App.instance.facebook.GetAccessToken().Done( accessToken =>
            {
                // This runs only after the token request completes; on success a confirmation
                // dialog is shown and the row is redrawn directly.
                new AddCredentialsFacebook( accessToken ).Run( r =>
                {
                    Dialog.Ok( Models.i18n.Get( "addFacebookCredentialsSuccessfulTitle" ),
                        Models.i18n.Get( "addFacebookCredentialsSuccessfulText" ) );
                    Refresh();
                } );
            } );

        }
    }
}
