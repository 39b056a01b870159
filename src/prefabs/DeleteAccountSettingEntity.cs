/*
 * Shows the delete-account row and relabels it whenever localization changes. On click it asks for
 * confirmation, then deletes the user and quits the app.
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
    public class DeleteAccountSettingEntity : MonoBehaviour
    {
        public Text labelText;
        public Text buttonText;
        public Image buttonImage;
        public Button deleteButton;

        void OnEnable()
        {
            // This is paired with the unsubscribe in OnDisable, so a disabled row gets no
            // localization events.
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
            buttonText.text = Models.i18n.Get( "delete" );
            labelText.text = Models.i18n.Get( "setting_delete" );
        }

        public void OnButtonClick()
        {
            Sound.BUTTON.Play();
            // Confirming runs DeleteUser with deleteButton wrapped as its action button, and the
            // app quits only once the action's result callback fires.
            Dialog.Show( Models.i18n.Get( "deleteAccountDialogTitle" ),
                Models.i18n.Get( "deleteAccountDialogText" ),
                Models.i18n.Get( "deleteAccount" ),
                () => { new DeleteUser( new ActionButton( deleteButton ) ).Run( r => { App.Quit(); } ); },
                Models.i18n.Get( "cancel" ) );
        }
    }
}
