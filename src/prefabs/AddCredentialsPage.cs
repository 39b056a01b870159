/*
 * Lets the player add an e-mail address to the account. The submit button turns on only for a
 * well-formed address that the server reports as not yet taken. Submitting sends that address with
 * AddCredentials, and OnEnable clears the field each time the page opens.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene.audio;
using UnityEngine.UI;

namespace prefabs
{
    /// <summary>
    /// Opened from the web account setting: adds an e-mail address to the account. The address is
    /// checked as on the verify e-mail screen.
    /// </summary>
    public class AddCredentialsPage : FullscreenWindow
    {
        public InputField emailInput;
        public Button submitButton;
        private string _uniquePrefix;

        private void OnEnable()
        {
            emailInput.text = string.Empty;
            submitButton.interactable = false;
        }

        public void OnEmailValueChanged()
        {
            string email = emailInput.text.Trim();
            if (!Utilities.IsValidEmail(email))
            {
                submitButton.interactable = false;
            }
            else if (_uniquePrefix != null && email.StartsWith(_uniquePrefix))
            {
                submitButton.interactable = true;
            }
            else
            {
                new CheckEmailExists(new ActionButton(submitButton), email).Run(result =>
                {
                    _uniquePrefix = result.uniquePrefix ? email : null;
                    submitButton.interactable = !result.emailExists;
                }, a =>
                {
                    // A failed check forgets the prefix, so the next keystroke asks the server
                    // again.
                    _uniquePrefix = null;
                });
            }
        }

        public void OnSubmitClick()
        {
            if (!submitButton.interactable)
                return;
            Sound.BUTTON.Play();
            // The trimmed text is sent, matching what the check approved.
            new AddCredentials(new ActionButton(submitButton), emailInput.text.Trim()).Run(a =>
            {
                Dialog.Ok(Models.i18n.Get("addCredentialsSuccessfulTitle"), Models.i18n.Get("addCredentialsSuccessfulText"));
                // The answer's models may already have opened another fullscreen (verify e-mail).
                if (isActiveAndEnabled)
                {
                    Fullscreen.Hide();
                }
            });
        }
    }
}
