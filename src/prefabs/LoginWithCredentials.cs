using drataVio.core;
using drataVio.core.actions;
using scene.audio;
using UnityEngine.UI;

namespace prefabs
{
    /// <summary>
    /// Opened from the name screen: logs this device in to an existing account by its e-mail and
    /// password.
    /// </summary>
    public class LoginWithCredentials : FullscreenWindow
    {
        public InputField emailInput;
        public InputField passwordInput;
        public Button loginButton;

        private void OnEnable()
        {
            passwordInput.text = string.Empty;
            OnInputValueChanged();
        }

        public void OnInputValueChanged()
        {
            loginButton.interactable = Utilities.IsValidEmail(emailInput.text.Trim()) && !string.IsNullOrEmpty(passwordInput.text);
        }

        public void OnLoginClick()
        {
            if (!loginButton.interactable)
                return;
            Sound.BUTTON.Play();
            new CreateCredentials(new ActionButton(loginButton), emailInput.text.Trim(), passwordInput.text).Run(a =>
            {
                // The answer's models may already have opened another fullscreen in place of this one.
                if (isActiveAndEnabled)
                {
                    Fullscreen.Hide();
                }
            });
        }

        /// <summary>
        /// Back to the name screen, the only one that opens this.
        /// </summary>
        public override void OnCloseClick()
        {
            Sound.WINDOW_CLOSE.Play();
            Fullscreen.Show("nameOrLogin");
        }
    }
}
