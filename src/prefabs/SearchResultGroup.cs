/*
 * Shows one group's profile: header, profile text, member and applicant rows, achievements, group
 * war statistics and the application controls. DisplayGroup stores the group, fills each section
 * in turn and then activates the panel. Member and achievement objects come from two static pools
 * created on first use, so every instance shares them. The application buttons move between
 * states: start opens the text input, stop closes it, submit sends AddApplication and switches to
 * cancel, and cancel runs CancelApplication and shows start again.
 */
namespace prefabs
{
	using System.Linq;

	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.Events;

	using drataVio.core;
	using drataVio.core.actions;
	using drataVio.models;
	using drataVio.models.types;
	using drataVio.models.profiles;

	public class SearchResultGroup : MonoBehaviour
	{
		public Button   myGroup;
		public Button   createGroup;
		public Logo     groupIcon;
		public Text     groupName;
		public Text     points;
		public Text     memberCount;
		public Text     maxMembers;
		public Text     profileText;

		public GroupMember   memberPrefab;
		public GameObject    membersContainer;
		public Text          gwTotal;
		public Text          gwWon;
		public Text          gwLost;
		public Text          gwRatioText;
		public Image         gwRatio;

		public Button        applicationStart;
		public Button        applicationStop;
		public Button        applicationSubmit;
		public Button        applicationCancel;
		public InputField    applicationText;
		public Text          noApplication;

		public GroupAchievement acvPrefab;
		public GameObject       acvContainer;

		private IGroupProfileable           _group;
		private static GOPool<GroupMember>  _memberPool;
		private static GOPool<GroupAchievement> _acvPool;

		public void DisplayGroup(IGroupProfileable group)
		{
			if (_memberPool == null)
			{
				_memberPool = GOPool.Create(memberPrefab);
				_acvPool    = GOPool.Create(acvPrefab);
			}

			myGroup.SetActive(Models.user.hasGroup);
			createGroup.SetActive(!Models.user.hasGroup && Models.user.CanCreateGroup());
			_group = group;
			PrepareBaseInfo();
			PrepareApplication();
			PrepareMembersAndApplicants();
			PrepareAchievements();
			PrepareGroupWarStats();
			gameObject.SetActive(true);
		}

		public bool ContainsUserGroup()
		{
			return _group.groupID == Models.group.groupID;
		}

		private void PrepareBaseInfo()
		{
			groupName.text = "[" + _group.tag + "] " + _group.name;
			points.text    = Models.i18n.Get("group.points", "points", _group.rankPoints.ToString("N0"));
			memberCount.text = _group.members.Count.ToString("N0");
			maxMembers.text  = Group.MAX_MEMBERS.ToString("N0");

			// Text made only of whitespace counts as empty and is replaced by an italic, centered
			// placeholder.
			if (_group.profileText.Trim() != string.Empty)
			{
				profileText.text = _group.profileText;
				profileText.alignment = TextAnchor.MiddleLeft;
			}
			else
			{
				profileText.text = Models.i18n.Get("group.noProfileText").Italic();
				profileText.alignment = TextAnchor.MiddleCenter;
			}

			groupIcon.SetData(_group, true);
		}

		private void PrepareApplication()
		{
			// Start is offered only to users without a group when the group's searching flag is
			// set and its applying flag is not. When applying is set, the cancel button shows
			// instead.
			applicationStart.SetActive(!Models.user.hasGroup && _group.searching && !_group.applying);
			applicationStop.SetActive(false);
			applicationSubmit.SetActive(false);
			applicationText.SetActive(false);
			applicationCancel.SetActive(_group.applying);
			noApplication.SetActive(!Models.user.hasGroup && !_group.searching);
		}

		private void PrepareMembersAndApplicants()
		{
			// Each refill of the shared pool is bracketed by Mark and Trim, so both calls must
			// stay around the AddTo loops.
			_memberPool.Mark();
			// Members are sorted by rank value and then by name, so all rank-0 members come
			// alphabetically before any rank-1 member.
			var members = from m in _group.members.Values orderby m.groupRank, m.name select m;
			foreach (var member in members)
			{
				_memberPool.AddTo(membersContainer).Init(_group, member);
			}

			// Applicants exist only on a full Group model, so other profile types list members
			// only. Applicants are appended after all members.
			var group = _group as Group;
			if (group != null)
			{
				var applicants = from a in @group.applicants orderby a.name select a;
				foreach (var applicant in applicants)
				{
					_memberPool.AddTo(membersContainer).Init(group, applicant);
				}
			}

			_memberPool.Trim();
		}

		private void PrepareAchievements()
		{
			_acvPool.Mark();
			foreach (var acv in _group.achievements)
			{
				_acvPool.AddTo(acvContainer).Init(acv.acvID, acv.stage);
			}
			_acvPool.Trim();
		}

		private void PrepareGroupWarStats()
		{
			var total = (float) _group.groupWarsTotal;
			var won = (float) _group.groupWarsWon;
			var lost = total - won;
			// For example, 10 wars with 7 won gives 3 lost and a quota of 0.7, shown with P0 as a
			// whole percentage and as a 0.7 fill. With no wars the quota is 0, which avoids
			// dividing by zero.
			var quota = total > 0 ? won / total : 0f;

			gwTotal.text = total.ToString("N0");
			gwWon.text = won.ToString("N0");
			gwLost.text = lost.ToString("N0");
			gwRatioText.text = quota.ToString("P0");
			gwRatio.fillAmount = quota;
		}

		public void OnStartApplicationClick()
		{
			scene.audio.Sound.BUTTON.Play();
			if (!Models.user.CanJoinGroup())
			{
				Dialog.Ok(Models.i18n.Get("group.join.noTelegraphTitle"), Models.i18n.Get("group.join.noTelegraphMessage"));
				return;
			}

			applicationText.text = string.Empty;
			applicationStart.SetActive(false);
			applicationStop.SetActive(true);
			applicationSubmit.SetActive(true);
			applicationText.SetActive(true);
		}

		public void OnStopApplicationClick()
		{
			scene.audio.Sound.BUTTON.Play();
			applicationStart.SetActive(true);
			applicationStop.SetActive(false);
			applicationSubmit.SetActive(false);
			applicationText.SetActive(false);
		}

		public void OnSubmitApplicationClick()
		{
			scene.audio.Sound.BUTTON.Play();
			// Submitting does nothing if the user can't join a group; only the start button shows
			// the explaining dialog.
			if (!Models.user.CanJoinGroup()) return;

			var action = new AddApplication(new ActionButton(applicationSubmit), _group.groupID, applicationText.text.Trim());
			// The switch to the cancel button happens in the action's callback, after
			// AddApplication has run.
			action.Run(delegate {
				applicationStop.SetActive(false);
				applicationSubmit.SetActive(false);
				applicationText.SetActive(false);
				applicationCancel.SetActive(true);
			});
		}

		public void OnCancelApplicationClick()
		{
			scene.audio.Sound.BUTTON.Play();
			var action = new CancelApplication(new ActionButton(applicationCancel), _group.groupID);
			action.Run(delegate {
				applicationStart.SetActive(true);
				applicationCancel.SetActive(false);
			});
		}
	}
}
