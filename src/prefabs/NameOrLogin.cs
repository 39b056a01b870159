/*
 * Window for choosing a username or switching to an existing account. Each user change either
 * prefills a default from the localized soldier word plus the user ID or, once a name exists,
 * closes the window. Every edit re-checks the length and asks the server whether the name is
 * taken, enabling submit only when it is free. Submitting sets the name, starts the intro and
 * closes the window.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using scene;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class NameOrLogin : FullscreenWindow
    {
        public InputField input;
        public Text usernameTakenError;
        public GameObject hintContainer;
        public Button usernameSubmit;
        public GameObject orContainer;
        public Button loginWithFacebookButton;

        /// <summary>
        /// A name the server reported as a unique prefix; later edits that start with it are
        /// enabled without another check. Any failed request clears it.
        /// </summary>
        private string _uniquePrefix;

        private void Awake()
        {
        }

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
            if (string.IsNullOrEmpty(Models.user.name))
            {
                input.text = Models.i18n.Get("soldier") + " " + Models.user.userID;
            }
            else
            {
                Fullscreen.Hide();
            }
        }

        public void OnUsernameValueChanged()
        {
            // The error and hint are hidden first, so they only reflect the latest check.
            usernameTakenError.SetActive(false);
            hintContainer.SetActive(false);
            string username = input.text.Trim();
            // An out-of-range trimmed length disables submit without a server call.
            if (username.Length < User.MIN_USERNAME_LENGTH || username.Length > User.MAX_USERNAME_LENGTH)
            {
                usernameSubmit.interactable = false;
            }
            else if (_uniquePrefix != null && username.StartsWith(_uniquePrefix))
            {
                usernameSubmit.interactable = true;
            }
            else
            {
                new CheckNameExists(new ActionButton(usernameSubmit), username).Run(result =>
                {
                    if (result.nameExists)
                    {
                        usernameTakenError.SetActive(true);
                        hintContainer.SetActive(true);
                    }
                    // Once a name is reported as a unique prefix, longer names extending it skip
                    // the server. For example, after "Ace" is reported unique, "Ace7" enables
                    // submit at once.
                    _uniquePrefix = result.uniquePrefix ? username : null;
                    usernameSubmit.interactable = !result.nameExists;
                }, a =>
                {
                    _uniquePrefix = null;
                });
            }
        }


        public void OnSubmitUsernameClick()
        {
            Sound.BUTTON.Play();
            SubmitUsername();
        }

        private void SubmitUsername()
        {
            // OnEndEdit also lands here, so a disabled button blocks submits from both paths.
            if (!usernameSubmit.interactable) return;
            // The trimmed text is sent, the value that validation checked.
            new ModifyUser(new ActionButton(usernameSubmit), "name", input.text.Trim()).Run(a =>
            {
                GameController.instance.intro.StartIntro();
                Fullscreen.Hide();
            }, a =>
            {
                _uniquePrefix = null;
            });
        }

        public void OnEndEdit()
        {
            // Leaving the field without cancelling submits as if the button were pressed.
            if (!input.wasCanceled)
            {
                SubmitUsername();
            }
        }


        public void OnLoginWithAccountClick()
        {
            Sound.BUTTON.Play();
            Fullscreen.Show("loginWithCredentials");
        }
    }
}
