using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene.audio;
using UnityEngine.UI;

namespace prefabs
{
    /// <summary>
    /// Shown at start while this device has an active PIN: the PIN from the mail adds the device to
    /// that account, and a new PIN can be sent to an address.
    /// </summary>
    public class EnterPin : FullscreenWindow
    {
        public InputField pinInput;
        public Button submitButton;
        public InputField emailInput;
        public Button sendPinButton;

        private void OnEnable()
        {
            pinInput.text = string.Empty;
            OnPinValueChanged();
            OnEmailValueChanged();
        }

        public void OnPinValueChanged()
        {
            submitButton.interactable = !string.IsNullOrEmpty(pinInput.text.Trim());
        }

        public void OnSubmitClick()
        {
            if (!submitButton.interactable)
                return;
            Sound.BUTTON.Play();
            new AddDeviceWithPin(new ActionButton(submitButton), pinInput.text.Trim()).Run(a =>
            {
                Dialog.Ok(Models.i18n.Get("enterPin.success.title"), Models.i18n.Get("enterPin.success.text"));
                // The answer's models may already have opened another fullscreen in place of this one.
                if (isActiveAndEnabled)
                {
                    Fullscreen.Hide();
                }
            });
        }

        public void OnEmailValueChanged()
        {
            sendPinButton.interactable = Utilities.IsValidEmail(emailInput.text.Trim());
        }

        public void OnSendPinClick()
        {
            if (!sendPinButton.interactable)
                return;
            Sound.BUTTON.Play();
            new SendDevicePin(new ActionButton(sendPinButton), emailInput.text.Trim()).Run(a =>
            {
                Dialog.Ok(Models.i18n.Get("enterPin.sent.title"), Models.i18n.Get("enterPin.sent.text"));
            });
        }
    }
}
