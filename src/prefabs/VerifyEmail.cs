/*
 * Email verification window. Each user change refills the address and resend label, and once
 * verification is no longer needed it opens name choice for a nameless user or closes. Editing
 * keeps plain resend for the current address, or switches to change-and-resend, which needs a
 * valid address the server reports as free. Resend sends the trimmed address and shows a
 * confirmation dialog on success.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene.audio;
using UnityEngine.UI;

namespace prefabs
{
    public class VerifyEmail : FullscreenWindow
    {
        public InputField emailInput;
        public Button changeAndResendButton;
        public Text changeAndResendText;
        /// <summary>
        /// An address the server reported as a unique prefix; later edits starting with it are
        /// enabled without another check, and failed checks clear it.
        /// </summary>
        private string _uniquePrefix;

        private void OnEnable()
        {
            User.Changed += OnUserChanged;
        }

        private void OnDisable()
        {
            User.Changed -= OnUserChanged;
        }

        private void OnUserChanged()
        {
            emailInput.text = Models.user.email;
            changeAndResendText.text = Models.i18n.Get("verify.email.resend");
            if (!Models.user.needsVerification)
            {
                if (string.IsNullOrEmpty(Models.user.name))
                {
                    Fullscreen.Show("nameOrLogin");
                }
                else
                {
                    Fullscreen.Hide();
                }
            }
        }

        public void OnEmailValueChanged()
        {
            string email = emailInput.text.Trim();
            // The stored address can always be resent without a check.
            if (Models.user.email == email)
            {
                changeAndResendButton.interactable = true;
                changeAndResendText.text = Models.i18n.Get("verify.email.resend");
            }
            else
            {
                changeAndResendText.text = Models.i18n.Get("verify.email.changeAndResend");

                // A malformed address disables the button without a server call.
                if (!Utilities.IsValidEmail(email))
                {
                    changeAndResendButton.interactable = false;
                }
                else if (_uniquePrefix != null && email.StartsWith(_uniquePrefix))
                {
                    changeAndResendButton.interactable = true;
                }
                else
                {
                    new CheckEmailExists(new ActionButton(changeAndResendButton), email).Run(result =>
                    {
                        _uniquePrefix = result.uniquePrefix ? email : null;
                        changeAndResendButton.interactable = !result.emailExists;
                    }, a =>
                    {
                        _uniquePrefix = null;
                    });
                }
            }
        }

        public void OnResendClick()
        {
            // Blocks resends while the address is invalid, taken or still being checked.
            if (!changeAndResendButton.interactable)
                return;
            Sound.BUTTON.Play();

            new ResendEmailVerification(new ActionButton(changeAndResendButton), emailInput.text.Trim()).Run(a =>
            {
                Dialog.Ok(Models.i18n.Get("verify.email.resended.title"), Models.i18n.Get("verify.email.resended.message"));
            });
        }
    }
}
