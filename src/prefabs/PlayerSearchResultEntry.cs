/*
 * One row of the player search results, showing a user's logo, name, rank icon and group, with
 * friend and message actions. SetData keeps the shared result array and this row's index. After
 * AddFriend or RemoveFriend, Reinit writes the returned user into that array slot and redraws the
 * row from it. The friend buttons follow the friend status, and the player's own entry is shown as
 * disabled. The message box opens on demand and is closed and cleared after sending or cancelling.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene.audio;
using scene.transitions;

namespace prefabs {
    public class PlayerSearchResultEntry : InfiniteScroller<IUserProfileable>.Entry {
        public Logo logo;
        public Text userName;
        public Text groupInfo;
        public Text groupRank;
        public Image rankIcon;
        public Button addFriend;
        public Button removeFriend;
        public Image friendDisabled;
        public GameObject sendMessageContainer;
        public InputField message;
        public Button sendMessage;

        /// <summary>
        /// The result array is kept so Reinit can replace this row's element in place.
        /// </summary>
        IUserProfileable[] _data;
        int _index;
        IUserProfileable _profile;

        public override void SetData(IUserProfileable[] data, int index) {
            _data = data;
            _index = index;
            var profile = data[index];
            _profile = profile;
            logo.SetData(profile, true);
            userName.text = profile.name;
            rankIcon.sprite = UserHelpers.RankIcon(profile);
            if (profile.group == null)
            {
                // Without a group both texts are blanked, so a reused row shows no earlier group.
                groupRank.text = groupInfo.text = string.Empty;
            }
            else
            {
                groupInfo.text = "[" + profile.group.tag + "] " + profile.group.name;
                // The group rank is shown through an i18n key built from the rank value.
                groupRank.text = Models.i18n.Get("group.rank." + profile.groupRank);
            }
            // The player's own row is forced to the disabled state whatever its friend status.
            SetFriendAction(UserHelpers.IsMyUser(profile) ? "disabled" : profile.friendStatus);
        }

        void SetFriendAction(string friendStatus)
        {
            // Pending shows both add and remove. A status matching no case leaves the buttons as
            // they were, which on a reused row means the previous entry's state.
            switch (friendStatus)
            {
                case "none":
                    addFriend.SetActive(true);
                    removeFriend.SetActive(false);
                    friendDisabled.SetActive(false);
                    break;
                case "confirmed":
                    addFriend.SetActive(false);
                    removeFriend.SetActive(true);
                    friendDisabled.SetActive(false);
                    break;
                case "pending":
                    addFriend.SetActive(true);
                    removeFriend.SetActive(true);
                    friendDisabled.SetActive(false);
                    break;
                case "active":
                    addFriend.SetActive(false);
                    removeFriend.SetActive(true);
                    friendDisabled.SetActive(false);
                    break;
                case "disabled":
                    addFriend.SetActive(false);
                    removeFriend.SetActive(false);
                    friendDisabled.SetActive(true);
                    break;
            }
        }

        public void OnSendMessageClick()
        {
            Sound.BUTTON.Play();
            sendMessageContainer.SetActive(true);
        }

        public void OnSubmitMessageClick()
        {
            Sound.BUTTON.Play();
            var text = message.text.Trim();
            // A blank or whitespace-only message sends nothing and only closes the box.
            if (string.IsNullOrEmpty(text))
            {
                CancelMessage();
                return;
            }
            // The send button is wrapped as the action button, and the box is closed and cleared
            // in the result callback.
            new SendMessage(new ActionButton(sendMessage), _profile.userID, text, "user").Run(result =>
            {
                CancelMessage();
            });
        }

        public void OnCancelMessageClick()
        {
            Sound.BUTTON.Play();
            CancelMessage();
        }

        void CancelMessage()
        {
            Sound.BUTTON.Play();
            sendMessageContainer.SetActive(false);
            message.text = string.Empty;
        }

        private void Reinit(GetUser.Result result)
        {
            // The user returned by the server replaces this slot, and SetData then redraws from
            // it, picking up the new friend status.
            _data[_index] = result.user;
            SetData(_data, _index);
        }

        public void OnAddFriendClick()
        {
            Sound.BUTTON.Play();
            new AddFriend(new ActionButton(addFriend), _profile).Run(Reinit);
        }

        public void OnRemoveFriendClick()
        {
            Sound.BUTTON.Play();
            new RemoveFriend(new ActionButton(removeFriend), _profile).Run(Reinit);
        }
    }
}
