/*
 * Shows the profile of the user held by the parent controller: the avatar, the name with an inline
 * editor, the group, the rank, the latest achievements and medals, and the friend, mail and
 * town-visit actions. RefreshUser is the entry point. It creates the pools on first use, runs each
 * refresh step, then closes the name editor and the mail box. Editing, the avatar builder and the
 * detail pages are offered only on the local user's own profile. Server calls go through action
 * objects that wrap the pressed button in an ActionButton, and friend actions pass the returned
 * user back to the parent through SetUser.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.models.types;
using drataVio.town;
using drataVio.tutorial;
using System.Linq;
using scene;
using scene.transitions;

namespace prefabs.profile
{
	public class ProfilePageController : UnityEngine.MonoBehaviour, IProfilePage
	{
		/// <summary>
		/// Supplies the user on show and the page switching; every refresh reads _parent.user.
		/// </summary>
		public ProfilePagesController _parent;

		public ProfileImage image;
		public UnityEngine.UI.Button avatarBuilderButton;

		public UnityEngine.GameObject usernameBox;
		public UnityEngine.UI.Text usernameText;
		public UnityEngine.GameObject editUsernameBox;
		public UnityEngine.UI.Button editUsernameButton;
		public UnityEngine.UI.InputField usernameInput;
		public UnityEngine.UI.Button saveUsernameButton;

		public UnityEngine.UI.Image rankIcon;
		public UnityEngine.UI.Text rankname;

		public Logo groupIcon;
		public UnityEngine.UI.Text groupName;
		public UnityEngine.UI.Text groupStatus;

		public UnityEngine.UI.Button btnVisitTown;

		public UnityEngine.UI.Button addFriend;
		public UnityEngine.UI.Text addFriendText;
		public UnityEngine.UI.Button removeFriend;
		public UnityEngine.UI.Text removeFriendText;
		public UnityEngine.UI.Image friendlistDisabledIndicator;

		public UnityEngine.UI.Text acvTitle;
		public UnityEngine.GameObject acvContainer;
		public ProfileAchievement acvPrefab;

		public UnityEngine.UI.Text medalTitle;
		public UnityEngine.GameObject medalContainer;
		public ProfileMedal medalPrefab;

		public UnityEngine.UI.Button actionSendMail;
		public UnityEngine.GameObject sendMailBox;
		public UnityEngine.UI.InputField sendMailInput;

		/// <summary>
		/// Created on the first RefreshUser; RefreshAchievements and RefreshMedals use the pools,
		/// so those methods need RefreshUser to have run first.
		/// </summary>
		private GOPool<ProfileAchievement> _acvPool;
		private GOPool<ProfileMedal> _medalPool;

		public void RefreshUser()
		{
			// The tutorial step is added on every refresh of the user's own profile.
			if (UserHelpers.IsMyUser(_parent.user))
			{
				Feedback.AddTutorialStep(Tutorial.ProfileStep()).Show();
			}

			// Both pools are created together, so a null check on one covers both.
			if (_acvPool == null)
			{
				_acvPool = GOPool.Create<ProfileAchievement>(acvPrefab);
				_medalPool = GOPool.Create<ProfileMedal>(medalPrefab);
			}

			RefreshImage();
			RefreshName();
			RefreshGroup();
			RefreshRank();
			RefreshAchievements();
			RefreshMedals();
			PrepareActions();
			// Each refresh ends with the name shown and the mail box closed, which discards any
			// unsent input.
			HideNameEditor();
			HideSendMailBox();
		}

		/// <summary>
		/// Public because the parent calls it through IProfilePage; without a group, the icon and
		/// status are hidden and the name shows a placeholder.
		/// </summary>
		public void RefreshGroup()
		{
			groupIcon.SetActive(_parent.user.group != null);
			groupStatus.SetActive(_parent.user.group != null);

			if (_parent.user.group == null)
			{
				groupName.text = Models.i18n.Get("profile.noGroup");
				return;
			}

			groupIcon.SetData(_parent.user.group, true);
			groupName.text = UserHelpers.GroupText(_parent.user);
			// The status text key is "group.rank." followed by the member's group rank.
			groupStatus.text = Models.i18n.Get("group.rank." + _parent.user.groupRank);
		}

		private void RefreshName()
		{
			usernameText.text = _parent.user.name;
			// The edit button appears only on the user's own profile.
			editUsernameButton.SetActive(UserHelpers.IsMyUser(_parent.user));
		}

		private void RefreshImage()
		{
			image.SetData(_parent.user);
			avatarBuilderButton.SetActive(UserHelpers.IsMyUser(_parent.user));
		}

		private void RefreshRank()
		{
			rankIcon.sprite = Models.con.GetRankSprite(_parent.user.rank);
			// The rank name key is "rank_" followed by the rank.
			rankname.text = Models.i18n.Get("rank_" + _parent.user.rank);
		}

		private void RefreshAchievements()
		{
			// On the user's own profile the title adds completed achievements (those with dtDone
			// set) over configured achievements of class "user", e.g. "title (12 / 40)"; other
			// profiles show the bare title.
			if (UserHelpers.IsMyUser(_parent.user))
			{
				acvTitle.text = string.Format("{0} ({1} / {2})",
					Models.i18n.Get("profileNewAchievements"),
					Models.user.achievements.Count(e => e.Value.dtDone != null),
					Models.con.achievements.Count(e => e.Value.clazz == "user")
				);
			}
			else
			{
				acvTitle.text = Models.i18n.Get("profileNewAchievements");
			}

			_acvPool.Mark();

			// Entries follow the order of latestAchievements; the stage is passed through to each
			// view.
			foreach (var acv in _parent.user.latestAchievements)
			{
				var item = _acvPool.AddTo(acvContainer);
				item.SetData(acv.acvID, acv.stage);
			}

			_acvPool.Trim();
		}

		private void RefreshMedals()
		{
			// iteration is the next landmark, not the last achieved; subtract 1
			var last = _parent.user.iteration - 1;
			// last is capped at 24, the highest medal id, so the shown count of unlocked medals
			// runs from 0 to 25. For example, iteration 30 gives 29, which is capped to 24.
			if (last > 24) last = 24;

			// The count shown is last + 1 of 25; iteration 0 gives last -1, so the title reads 0 /
			// 25 and the loop below adds no medals.
			medalTitle.text = string.Format("{0} ({1} / {2})",
				Models.i18n.Get("profileNewMedals"),
				last + 1,
				25
			);

			_medalPool.Mark();

			// Walks down from the newest medal; e.g. last 5 adds 5, 4 and 3, and last 1 adds 1 and
			// 0 before the loop condition ends it.
			for (var i = last; i >= 0; i--)
			{
				_medalPool.AddTo(medalContainer).SetData(i);

				// only displays up to the last 3 medals
				if (i <= last - 2) break;
			}

			_medalPool.Trim();
		}

		/// <summary>
		/// On the user's own profile the mail and visit buttons are hidden, and the pseudo-status
		/// "self" hides every friend control.
		/// </summary>
		public void PrepareActions()
		{
			var isSelf = UserHelpers.IsMyUser(_parent.user);

			actionSendMail.SetActive(!isSelf);
			btnVisitTown.SetActive(!isSelf);

			SetFriendAction(isSelf ? "self" : _parent.user.friendStatus);
		}

		private void SetFriendAction(string friendStatus)
		{
			// Each listed case sets all three friend controls; a status not listed here leaves
			// them as the previous profile left them.
			switch (friendStatus)
			{
				case "self":
					addFriend.SetActive(false);
					removeFriend.SetActive(false);
					friendlistDisabledIndicator.SetActive(false);
					break;

				case "none":
					addFriend.SetActive(true);
					removeFriend.SetActive(false);
					friendlistDisabledIndicator.SetActive(false);

					addFriendText.text = Models.i18n.Get("profile.addFriend");
					break;

				// "confirmed" and "active" both show only the remove button but use different
				// labels.
				case "confirmed":
					addFriend.SetActive(false);
					removeFriend.SetActive(true);
					friendlistDisabledIndicator.SetActive(false);

					removeFriendText.text = Models.i18n.Get("profile.cancelFriend");
					break;

				// A pending request shows both buttons, labelled accept and reject.
				case "pending":
					addFriend.SetActive(true);
					removeFriend.SetActive(true);
					friendlistDisabledIndicator.SetActive(false);

					addFriendText.text = Models.i18n.Get("profile.acceptFriend");
					removeFriendText.text = Models.i18n.Get("profile.rejectFriend");
					break;

				case "active":
					addFriend.SetActive(false);
					removeFriend.SetActive(true);
					friendlistDisabledIndicator.SetActive(false);

					removeFriendText.text = Models.i18n.Get("profile.removeFriend");
					break;

				case "disabled":
					addFriend.SetActive(false);
					removeFriend.SetActive(false);
					friendlistDisabledIndicator.SetActive(true);
					break;
			}
		}

		public void OnAddFriendClick()
		{
			scene.audio.Sound.BUTTON.Play();
			AddFriend();
		}

		private void AddFriend()
		{
			// Fully qualified because inside this class the bare name AddFriend would resolve to
			// this method rather than to the action type.
			new drataVio.core.actions.AddFriend(
				new ActionButton(addFriend),
				_parent.user
			).Run((result) => { _parent.SetUser(result.user); });
		}

		public void OnRemoveFrienClick()
		{
			scene.audio.Sound.BUTTON.Play();
			RemoveFriend();
		}

		private void RemoveFriend()
		{
			// Fully qualified for the same reason as in AddFriend; on success the parent receives
			// the updated user.
			new drataVio.core.actions.RemoveFriend(
				new ActionButton(removeFriend),
				_parent.user
			).Run((result) => { _parent.SetUser(result.user); });
		}

		public void OnEditNameClick()
		{
			scene.audio.Sound.BUTTON.Play();
			ShowNameEditor();
		}

		private void ShowNameEditor()
		{
			// Prefills the input with the current name so the user edits it rather than retyping
			// it.
			usernameInput.text = _parent.user.name;
			usernameBox.SetActive(false);
			editUsernameBox.SetActive(true);
		}

		public void OnCancelNameEditClick()
		{
			scene.audio.Sound.BUTTON.Play();
			HideNameEditor();
		}

		private void HideNameEditor()
		{
			usernameBox.SetActive(true);
			editUsernameBox.SetActive(false);
		}

		public void OnSaveNameClick()
		{
			scene.audio.Sound.BUTTON.Play();
			SaveUsername();
		}

		private void SaveUsername()
		{
			// The name is trimmed before the length check, so padding spaces don't count; a name
			// outside the bounds shows an error and returns before HideNameEditor, which keeps the
			// editor open.
			string username = usernameInput.text.Trim();

			if (username.Length < User.MIN_USERNAME_LENGTH || username.Length > User.MAX_USERNAME_LENGTH)
			{
				Dialog.Error(Models.i18n.Get("username.minLengthError"));
				return;
			}

			// An unchanged name skips the server call; the editor closes right away without
			// waiting for the ModifyUser result.
			if (username != _parent.user.name)
			{
				new ModifyUser(
					new ActionButton(saveUsernameButton),
					"name",
					username
				).Run();
			}

			HideNameEditor();
		}

		public void OnSendMailClick()
		{
			scene.audio.Sound.BUTTON.Play();
			// The input is cleared each time the box opens.
			sendMailInput.text = string.Empty;
			sendMailBox.SetActive(true);
		}

		public void OnCancelMailClick()
		{
			scene.audio.Sound.BUTTON.Play();
			HideSendMailBox();
		}

		private void HideSendMailBox()
		{
			sendMailBox.SetActive(false);
		}

		public void OnSubmitMailClick()
		{
			scene.audio.Sound.BUTTON.Play();
			SendMail();
		}

		private void SendMail()
		{
			// Text that is whitespace only becomes empty after trimming and is rejected; the box
			// closes only in the success callback.
			string text = sendMailInput.text.Trim();

			if (string.IsNullOrEmpty(text))
			{
				Dialog.Error(Models.i18n.Get("message.compose.noMessage"));
				return;
			}

			new SendMessage(
				new ActionButton(actionSendMail),
				_parent.user.userID,
				text,
				"user"
			).Run((result) => { HideSendMailBox(); });
		}

		public void OnVisitTownClick()
		{
			scene.audio.Sound.BUTTON.Play();
			ShowTown();
		}

		private void ShowTown()
		{
			var profile = _parent.user;
			// Switches to the town-visit state for this profile; the callback shows the profile of
			// the visited town's owner.
			Transitions.InstantTo(new TownController.VisitState(profile), () => { UserHelpers.DisplayProfile(Controllers.town.GetOwner()); });
		}

		public void SwitchToGroup()
		{
			// The user's own profile reads hasGroup and Models.group instead of the profile's
			// group field; with no group, nothing happens.
			if (UserHelpers.IsMyUser(_parent.user))
			{
				// show my own group profile
				if (Models.user.hasGroup)
				{
					Fullscreen.Hide();
					GroupHelpers.DisplayProfile(Models.group);
				}
			}
			else if (_parent.user.group != null)
			{
				// show another group profile
				Fullscreen.Hide();
				GroupHelpers.DisplayProfile(_parent.user.group);
			}
		}

		public void OnShowAchievementsClick()
		{
			scene.audio.Sound.BUTTON.Play();

			// The click sound plays every time, but the achievements page opens only for the
			// user's own profile.
			if (UserHelpers.IsMyUser(_parent.user)) _parent.ShowAchievements();
		}

		public void OnShowMedalsClick()
		{
			scene.audio.Sound.BUTTON.Play();

			if (UserHelpers.IsMyUser(_parent.user)) _parent.ShowMedals();
		}

		public void OnShowAvatarClick()
		{
			scene.audio.Sound.BUTTON.Play();
			if (UserHelpers.IsMyUser(_parent.user)) _parent.ShowAvatar();
		}

		public void OnShowRanksClick()
		{
			scene.audio.Sound.BUTTON.Play();
			// The fullscreen view is hidden before the ranks window opens.
			Fullscreen.Hide();
			Window.Show("ranks");
		}
	}
}
