/*
 * Switches between the four profile pages and holds the user being shown. Each Show method hides
 * all pages, makes one active, then calls MaybeSetUser. MaybeSetUser adopts a passed user, falls
 * back to Models.user when no user is held, or otherwise refreshes the active page. For the own
 * user, SetUser subscribes to User and Group change events, and the active page refreshes as those
 * events fire. For another user, SetUser refreshes once. Disabling unsubscribes and forgets the
 * user.
 */
using prefabs;
using drataVio;
using drataVio.core;
using drataVio.models;
using drataVio.models.profiles;
using scene;
using scene.audio;

namespace prefabs.profile
{
    // Controller to manage the page switching for better organization and
    // apply refresh logic, whenever user gets changed.

    public class ProfilePagesController : FullscreenWindow
    {
        public ProfilePageController profile;
        public MedalsPageController medals;
        public AchievementsPageController achievements;
        public AvatarPageController avatar;

        /// <summary>
        /// The page that receives refresh calls. Each Show method sets it before the user is
        /// applied, so a refresh reaches the newly shown page.
        /// </summary>
        private IProfilePage _activePage;

        /// <summary>
        /// Cleared on disable. While null, a Show call without an argument loads Models.user.
        /// </summary>
        public IUserProfileable user { get; private set; }

        private void OnDisable()
        {
            // Remove listeners
            if(UserHelpers.IsMyUser(user))
            {
                ChangeEventSource<User>.Changed -= OnUserChanged;
                ChangeEventSource<Group>.Changed -= OnGroupChanged;
            }

            user = null;
        }

        public void SetUser(IUserProfileable user)
        {
            this.user = user;
            
            // Removing first keeps handlers from stacking when SetUser runs again for the own user,
            // and drops them when another user is shown.
            ChangeEventSource<User>.Changed -= OnUserChanged;
            ChangeEventSource<Group>.Changed -= OnGroupChanged;

            if (UserHelpers.IsMyUser(user))
            {
                ChangeEventSource<User>.Changed += OnUserChanged;
                ChangeEventSource<Group>.Changed += OnGroupChanged;
            }
            else
            {
                RefreshUser();
                RefreshGroup();
            }
        }

        // Maybe Sets the data, or just Updates the data if the user is the same
        private void MaybeSetUser(IUserProfileable user = null)
        {
            // A passed user always goes through SetUser, even when it is the one already held.
            if (user != null)
            {
                SetUser(user);
            }
            else if (this.user == null)
            {
                SetUser(Models.user);
            }
            else
            {
                RefreshUser();
                RefreshGroup();
            }
        }

        public void OnUserChanged()
        {
            // The held user is replaced with the current Models.user before the page refreshes.
            user = Models.user;
            RefreshUser();
        }

        public void OnGroupChanged() { RefreshGroup(); }

        private void RefreshUser()
        {
            if(_activePage != null)
            {
                _activePage.RefreshUser();
            }
        }

        private void RefreshGroup()
        {
            if(_activePage != null)
            {
                _activePage.RefreshGroup();
            }
        }

        private void HideAll()
        {
            profile.SetActive(false);
            medals.SetActive(false);
            achievements.SetActive(false);
            avatar.SetActive(false);
        }
        
        public ProfilePageController ShowProfile(IUserProfileable user = null)
        {
            HideAll();
            _activePage = profile;
            profile.SetActive(true);
            MaybeSetUser(user);
            return profile;
        }

        public MedalsPageController ShowMedals(IUserProfileable user = null)
        {
            HideAll();
            _activePage = medals;
            medals.SetActive(true);
            MaybeSetUser(user);
            return medals;
        }

        public AchievementsPageController ShowAchievements(IUserProfileable user = null)
        {
            HideAll();
            _activePage = achievements;
            achievements.SetActive(true);
            MaybeSetUser(user);
            return achievements;
        }

        public AvatarPageController ShowAvatar(IUserProfileable user = null)
        {
            HideAll();
            _activePage = avatar;
            avatar.SetActive(true);
            MaybeSetUser(user);
            return avatar;
        }

        public override void OnCloseClick()
        {
            // Every page is hidden before the base close runs.
            HideAll();
            base.OnCloseClick();
        }
    }
}
