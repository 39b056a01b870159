/*
 * Shows the reset-account row and relabels it when localization changes. On click it asks for
 * confirmation, then resets the user and reloads the app.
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
    public class ResetAccountSettingEntity : MonoBehaviour
    {
        public Text labelText;
        public Text buttonText;
        public Image buttonImage;
        public Button resetbutton;

        void OnEnable()
        {
            // This is unsubscribed again in OnDisable, so only enabled rows react to language
            // changes.
            ChangeEventSource<Localization>.Changed += OnLocalizationChanged;
        }

        void OnDisable()
        {
            ChangeEventSource<Localization>.Changed -= OnLocalizationChanged;
        }

        void OnLocalizationChanged()
        {
            Refresh();
        }

        void Refresh()
        {
            buttonText.text = Models.i18n.Get( "reset" );
            labelText.text = Models.i18n.Get( "setting_reset" );
        }

        public void OnButtonClick()
        {
            Sound.BUTTON.Play();
            // The confirm callback wraps resetbutton as the action's button and reloads only after
            // ResetUser returns a result; the cancel choice passes no callback.
            Dialog.Show( Models.i18n.Get( "resetAccountDialogTitle" ),
                Models.i18n.Get( "resetAccountDialogText" ),
                Models.i18n.Get( "resetAccount" ),
                () => { new ResetUser( new ActionButton( resetbutton ) ).Run( r => { App.Reload(); } ); },
                Models.i18n.Get( "cancel" ) );
        }
    }
}
