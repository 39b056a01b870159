/*
 * Drives the player's own group screen: base info, members and applicants, achievements, group war
 * totals and the edit controls. Refresh rebuilds all of it from Models.group and runs on every
 * Group.Changed while the page is enabled. The editing panels cover name and tag, profile text,
 * message of the day, image and the searching flag. Each sends a ModifyGroup action only when the
 * trimmed or chosen value differs from the stored one. Sub-pages for group wars, the logo editor
 * and a single member's MemberPage open over this view.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

using drataVio.core;
using drataVio.models;
using drataVio.models.types;
using drataVio.models.profiles;
using drataVio.core.actions;
using scene.audio;

namespace prefabs
{
    public class MyGroupPage : MonoBehaviour 
	{
		public Button editImage;
		public Button editName;
		public Button editProfileText;
		public Button editMotd;
		public Button deleteGroup;

		public Text groupName;
		public Logo groupImage;
		public Text points;
		public Text memberCount;
		public Text maxMembers;
		public Text profileText;
		public InputField nameEdit;
		public InputField tagEdit;
		public GameObject nameContainer;
		public GameObject nameEditContainer;
		public InputField profileEdit;
		public Text motd;
		public InputField motdEdit;
		public GroupWarsPage gwPage;

		public Text gwTotal;
		public Text gwWon;
		public Text gwLost;
		public Text gwRatioText;
		public Image gwRatio;

		public GroupMember memberPrefab;
		public GameObject membersContainer;
		public GameObject recruitMembersHint;
		public GameObject motdEditContainer;
		public GameObject searching;
		public Button searchingButton;
		public Image searchingYes;
		public Image searchingNo;

		public LogoBuilderPage imageEditor;
		
		public MemberPage memberEditor;

		public GroupAchievement acvPrefab;
		public GameObject acvContainer;

		public Button saveNameButton;
		public Button saveMotdButton;
		public Button saveTagButton;
		public Button saveProfileButton;
		public Button editImageButton;
		public Button toggleSearchButton;

		private GOPool<GroupMember> _memberPool;
		private GOPool<GroupAchievement> _acvPool;


		private void OnEnable()
		{
			Group.Changed += OnGroupChanged;
		}

		private void OnDisable()
		{
			Group.Changed -= OnGroupChanged;
		}


		private void OnGroupChanged()
		{
			if (Models.user.hasGroup) {
				// Pending applications are marked read whenever the page sees an unread count
				// above zero.
				if (Models.group.numUnreadApplications > 0) {
					new MarkApplicationsRead().Run();
				}

				Refresh();
			}
		}

		
		public void Show(bool showGroupWars)
		{
			// Sub-pages are closed first so the page always opens on its main view; the wars page
			// is reopened only on request.
			HideGroupWarsPage();
			HideMemberEditor();

			gameObject.SetActive(true);

			if (showGroupWars) {
				ShowGroupWarsPage();
			}
		}


		public void Refresh()
		{
			// Both pools are created on the first Refresh, before any Prepare step uses them.
			if (_memberPool == null) {
				_memberPool = GOPool.Create(memberPrefab);
				_acvPool = GOPool.Create(acvPrefab);
			}

			PrepareBaseInfo();
			PrepareMembersAndApplicants();
			PrepareAchievements();
			PrepareGroupWarStats();
			PrepareEditOptions();
		}

		private void PrepareEditOptions()
		{
			// One permission check gates all five edit buttons, including group deletion.
			var selectable = GroupHelpers.CanEditGroup(Models.group);

			editName.SetActive(selectable);
			editImage.SetActive(selectable);
			editProfileText.SetActive(selectable);
			editMotd.SetActive(selectable);
			deleteGroup.SetActive(selectable);
		}

		private void PrepareBaseInfo()
		{
			groupName.text = GroupHelpers.GroupText(Models.group);
			points.text = Models.i18n.Get("group.points", "points", Models.group.rankPoints);

			memberCount.text = Models.group.members.Count.ToString();
			// The cap is the fixed group maximum, not a value sent with the group.
			maxMembers.text = Group.MAX_MEMBERS.ToString();
			
			// An empty profile text shows an italic, centered placeholder while the edit field
			// stays empty, so the placeholder is never offered for saving.
			if (string.IsNullOrEmpty(Models.group.profileText)) {
				profileText.text = Models.i18n.Get("group.noProfileText").Italic();
				profileEdit.text = string.Empty;
                profileText.alignment = TextAnchor.MiddleCenter;
			} else {
				profileEdit.text = profileText.text = Models.group.profileText;
                profileText.alignment = TextAnchor.MiddleLeft;
			}

			if (string.IsNullOrEmpty(Models.group.motd)) {
				// Editors see a prompt to write a message of the day; other members see a note
				// that there is none.
				motd.text = GroupHelpers.CanEditGroup(Models.group) ? Models.i18n.Get("group.motd").Italic() : Models.i18n.Get("group.noMotd").Italic();
				motdEdit.text = string.Empty;
			}
			else {
				motdEdit.text = motd.text = Models.group.motd;
			}

			nameEdit.text = Models.group.name;
			tagEdit.text = Models.group.tag;

			searchingButton.SetActive(GroupHelpers.CanEditGroup(Models.group));
			// The button's target graphic follows whichever icon is visible, so its press feedback
			// applies to the shown icon.
			searchingButton.targetGraphic = Models.group.searching ? searchingYes : searchingNo;
			searchingYes.SetActive(Models.group.searching);
			searchingNo.SetActive(!Models.group.searching);

            SetImage(Models.group);
		}

		private void PrepareMembersAndApplicants()
		{	
			_memberPool.Mark();
			
			// Members sort by groupRank number ascending, then by name, and applicants follow in
			// name order in the same container. Only member rows get the callback that opens the
			// member editor.
			var members = from m in Models.@group.members.Values orderby m.groupRank, m.name select m;
			foreach (var member in members) {
				var go = _memberPool.AddTo(membersContainer);
				go.Init(Models.group, member, ShowMemberEditor);
			}

			var applicants = from a in Models.@group.applicants orderby a.name select a;
			foreach (var applicant in applicants) {
				var go = _memberPool.AddTo(membersContainer);
                go.Init(Models.group, applicant);
			}

			_memberPool.Trim();
			
			// The recruit hint appears only when the group holds a single member and has no
			// applicants.
			recruitMembersHint.SetActive(Models.group.members.Count == 1 && Models.group.applicants.Length == 0);
		}

		private void PrepareAchievements()
		{
			_acvPool.Mark();
			foreach (var acv in Models.group.achievements) {
				var go = _acvPool.AddTo(acvContainer);
				go.Init(acv.acvID, acv.stage);
			}
			_acvPool.Trim();
		}

		private void PrepareGroupWarStats()
		{
			// Float math avoids integer division: 8 wars with 6 won give 2 lost and a ratio of
			// 0.75, shown as a P0 percentage and as the bar fill.
			var gwTotalC = (float) Models.group.groupWarsTotal;
			var gwWonC = (float) Models.group.groupWarsWon;
			var gwLostC = gwTotalC - gwWonC;
			// With no wars the ratio is 0 rather than 0/0.
			var ratio = gwTotalC > 0.0f ? gwWonC / gwTotalC : 0.0f;

			gwTotal.text = gwTotalC.ToString("N0");
			gwWon.text = gwWonC.ToString("N0");
			gwLost.text = gwLostC.ToString("N0");
			gwRatioText.text = ratio.ToString("P0");
			gwRatio.fillAmount = ratio;
		}

		public void SetImage(IProfile profile)
		{
			groupImage.SetData(profile, true);
			// Keeps the logo editor in step with the displayed logo, so editing starts from the
			// current image.
			imageEditor.SetImage(profile.image);
		}

		public void OnEditNameClick()
		{
			Sound.BUTTON.Play();
			nameContainer.SetActive(false);
			nameEditContainer.SetActive(true);
		}

        public void OnCancelNameClick()
		{
			Sound.BUTTON.Play();
			HideNameEdit();
        }

		public void OnSaveNameClick()
		{
			Sound.BUTTON.Play();
			SaveName();
		}

		private void HideNameEdit()
		{
			nameContainer.SetActive(true);
			nameEditContainer.SetActive(false);
		}
	
		public void OnEditProfileClick()
		{
			Sound.BUTTON.Play();
			profileEdit.SetActive(true);
		}
		
		public void OnCancelProfileClick()
		{
			Sound.BUTTON.Play();
			HideProfileEdit();
		}
		
		public void OnSaveProfileClick()
		{
			Sound.BUTTON.Play();
			SaveProfileText();
		}
		
		private void HideProfileEdit()
		{
			profileEdit.SetActive(false);
			searching.SetActive(true);
		}
		
        public void OnEditMotdClick()
		{
			Sound.BUTTON.Play();
			motdEditContainer.SetActive(true);
			// Hides the message text and its edit button while the edit panel is open;
			// HideMotdEdit restores both.
			motd.SetActive(false);
			editMotd.SetActive(false);
        }

        public void OnCancelMotdClick()
		{
			Sound.BUTTON.Play();
			HideMotdEdit();
		}

		public void OnSaveMotdClick()
		{
			Sound.BUTTON.Play();
			SaveMotd();
		}

		private void HideMotdEdit()
		{
			motdEditContainer.SetActive(false);
			motd.SetActive(true);
			editMotd.SetActive(true);
		}
		
		public void OnShowWarsClick()
		{
			Sound.BUTTON.Play();
			ShowGroupWarsPage();
		}

		private void ShowGroupWarsPage()
		{
			gwPage.SetActive(true);
		}

		public void OnHideWarsClick()
		{
			Sound.BUTTON.Play();
			HideGroupWarsPage();
		}

		private void HideGroupWarsPage()
		{
			gwPage.SetActive(false);
		}


		private void SaveName()
		{
			// Inputs are trimmed before validation, so "  Foo  " is checked and saved as "Foo".
			var name = nameEdit.text.Trim();
			var tag = tagEdit.text.Trim();

			// A length error returns early and leaves the edit panel open with the user's input.
			if (name.Length < Group.MIN_NAME_LENGTH || name.Length > Group.MAX_NAME_LENGTH) {
				Dialog.Error(Models.i18n.Get("group.create.nameLengthError"));
				return;
			}

			if (tag.Length < Group.MIN_TAG_LENGTH || tag.Length > Group.MAX_TAG_LENGTH) {
				Dialog.Error(Models.i18n.Get("group.create.tagLengthError"));
				return;
			}

			// Name and tag go as separate ModifyGroup actions, each tied to its own button, and an
			// unchanged value sends nothing; the panel closes either way.
			if (name != Models.group.name) {
				new ModifyGroup(new ActionButton(saveNameButton), "name", name).Run();
			}
			if (tag != Models.group.tag) {
				new ModifyGroup(new ActionButton(saveTagButton), "tag", tag).Run();
			}

			HideNameEdit();
		}

		private void SaveProfileText()
		{
			var profile = profileEdit.text.Trim();
			// No length check applies here, so a cleared profile text is sent as an empty value.
			if (profile != Models.group.profileText) {
				new ModifyGroup(new ActionButton(saveProfileButton), "profileText", profile).Run();
			}

			HideProfileEdit();
		}

		private void SaveMotd()
		{
			var motdText = motdEdit.text.Trim();
			if (motdText != Models.group.motd) {
				new ModifyGroup(new ActionButton(saveMotdButton), "motd", motdText).Run();
			}

			HideMotdEdit();
		}


		public void OnShowImageEditorClick()
		{
			Sound.BUTTON.Play();
			imageEditor.SetActive(true);
        }

		public void OnHideImageEditorClick()
		{
			Sound.BUTTON.Play();
			HideImageEditor();
		}

		private void HideImageEditor()
		{
			imageEditor.SetActive(false);
		}
		
		public void ShowMemberEditor(Group.Member member)
		{
			// Data is set before activation, so the member page already shows this member when it
			// appears.
			memberEditor.SetData(member);
			memberEditor.SetActive(true);
		}
		
		public void OnHideMemberEditClick()
		{
			Sound.BUTTON.Play();
			HideMemberEditor();
		}
		
		private void HideMemberEditor()
		{
			memberEditor.SetActive(false);
		}
		
		public void OnSaveImageClick()
		{
			Sound.BUTTON.Play();
			SaveImage();
		}

		private void SaveImage()
		{
			var image = imageEditor.GetCurrentImage();
			if (image != Models.group.image) {
				new ModifyGroup(new ActionButton(editImageButton), "image", image).Run();
				// The editor is updated right away with the chosen image instead of waiting for
				// the group change.
				imageEditor.SetImage(image);
			}

			HideImageEditor();
		}
		
		public void OnSetSearchingClick()
		{
			// Yes turns searching on and No turns it off, each only when the flag would actually
			// change; the value is sent as "1" or "0".
			Dialog.YesNo(Models.i18n.Get("group.searching.title"), Models.i18n.Get("group.searching.text"), () => {
				if (Models.group.searching) {
					return;
				}
				new ModifyGroup(new ActionButton(toggleSearchButton), "searching", "1").Run();
			}, () => {
				if (!Models.group.searching) {
					return;
				}
				new ModifyGroup(new ActionButton(toggleSearchButton), "searching", "0").Run();
			});
		}
		
		public void OnDeleteGroupClick()	
		{
			Sound.BUTTON.Play();
			
            Dialog.YesNo(Models.i18n.Get("group.delete.title"), Models.i18n.Get("group.delete.text"), () => {
                // The fullscreen view closes only in the callback passed to DeleteGroup's Run.
                new DeleteGroup(new ActionButton(deleteGroup)).Run(a => Fullscreen.Hide());
            });	
		}
    }
}
