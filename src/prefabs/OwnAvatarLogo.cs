using drataVio.models;
using drataVio.models.profiles;
using UnityEngine;


namespace prefabs {
    /// <summary>
    /// Follows the own user instead of taking data from the caller, and stays current while
    /// enabled.
    /// </summary>
    public class OwnAvatarLogo : AvatarLogo
    {
        // references the stars on top of the logo
        public GameObject starContainer;
        
        private void OnEnable()
        {
            // Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled or destroyed
            // logo from receiving user changes.
            ChangeEventSource<User>.Changed += OnUserChanged;
        }

        private void OnDisable()
        {
            ChangeEventSource<User>.Changed -= OnUserChanged;
        }
        
        /// <summary>
        /// updates logo image based on own user
        /// </summary>
        public void OnUserChanged() {
            SetData(Models.user.image);
            // Reads the star state that SetData just set, so this must run after SetData.
            starContainer.SetActive(stars.gameObject.activeSelf);
        }

        /// <summary>
        /// available for ui event listeners
        /// </summary>
        public void OnAvatarClick() {
            UserHelpers.DisplayProfile(Models.user);
        }
    }
}
