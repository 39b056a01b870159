/*
 * Web account row. Its label follows localization changes, and its button color and text follow
 * whether the user has an email credential, updating on each User change. A click opens the
 * add-credentials fullscreen whatever that state is.
 */
using drataVio.models;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class WebAccountSettingEntity : MonoBehaviour
    {
        public Color buttonColorOn;
        public Color buttonColorOff;

        public Text labelText;
        public Text buttonText;
        public Image buttonImage;

        void OnEnable()
        {
            ChangeEventSource<User>.Changed += OnUserChanged;
            // The label and the button state use separate handlers, so each is redrawn only on its
            // own event.
            ChangeEventSource<Localization>.Changed += OnLocalizationChanged;
            
        }

        void OnDisable()
        {
            ChangeEventSource<User>.Changed -= OnUserChanged;
            ChangeEventSource<Localization>.Changed -= OnLocalizationChanged;
        }

        void OnLocalizationChanged()
        {
            labelText.text = Models.i18n.Get( "setting_webAccount" );
        }

        void OnUserChanged()
        {
            buttonImage.color = Models.user.hasEmail
                ? buttonColorOn
                : buttonColorOff;

            buttonText.text = Models.user.hasEmail
                ? Models.i18n.Get( "connected" )
                : Models.i18n.Get( "connect" );
        }

        public void OnButtonClick()
        {
            Sound.BUTTON.Play();
            Fullscreen.Show( "addCredentials" );
        }
    }
}
