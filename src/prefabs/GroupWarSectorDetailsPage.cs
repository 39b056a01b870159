/*
 * Shows one sector of the current group war: its owner, how long it has been held, its defending
 * units, and whether a battle can be started. SetData only stores the sector index.
 * OnGroupChanged, which Group.Changed triggers while the page is enabled, reloads the sector from
 * Models.group.groupWar, or hides the window once the war is gone. UpdateView resets the timers
 * and layout, then dispatches on the owner profile to the Visit overloads. These fill in the owner
 * details and start the conquest up-timer, and for a user owner they go on into the group visit.
 * Both timers are deregistered on every rebuild and on disable.
 */
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {
	public class GroupWarSectorDetailsPage : Page, IProfileView {
		public GameObject activeBattleIndicator;
		public Text activeBattleCountdown;
		public Text detailsText;
		public Button startBattle;

		public Logo ownerImage;
		public Text owner;
		public GameObject rankContainer;
		public Image rankIcon;
		public Text rankName;
		public GameObject groupContainer;
		public Logo groupImage;
		public Text groupName;
		public Text unitCount;

		public UnitImage[] unitImages;

		/// <summary>
		/// Index into groupWar.sectors. It is also used for the 1-based title and to reopen this
		/// page after a battle.
		/// </summary>
		private int _sectorIndex;
		private Group.GroupWar.Sector _sector;

		/// <summary>
		/// Counts up from the sector's dtConquer to refresh the held-for text. It is registered by
		/// the Visit overloads.
		/// </summary>
		private TimerController.UpTimer _conquerTimer;
		/// <summary>
		/// Counts down to dtBattleEnd while a battle is running. It is null when no battle is
		/// active.
		/// </summary>
		private TimerController.Timer _timer;

		public void SetData(int sectorIndex) {
			_sectorIndex = sectorIndex;
		}
		
		/// <summary>
		/// Paired with the unsubscribe in OnDisable, so a hidden page stops reacting to group
		/// updates.
		/// </summary>
		private void OnEnable() {
			Group.Changed += OnGroupChanged;
		}
		
		/// <summary>
		/// Timers are released here as well as in UpdateView, so callbacks stop writing to a
		/// disabled page.
		/// </summary>
		private void OnDisable() {
			if (_timer != null) {
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}
			if (_conquerTimer != null) {
				TimerController.DeregisterTimer(_conquerTimer);
				_conquerTimer = null;
			}
			Group.Changed -= OnGroupChanged;
		}
		
		public void OnGroupChanged() {
			// With no war left there is no sector to read, so the page hides instead of indexing
			// into a null war.
			if (Models.group.groupWar == null) {
				Window.Hide();
				return;
			} else {
				UpdateGroupData();
			}
		}
		
		private void UpdateGroupData() {
			// The sector is re-read by index on each change so the view reflects fresh data. The
			// index must be within sectors.
			_sector = Models.group.groupWar.sectors[_sectorIndex];
			UpdateView();
		}
		
		private void UpdateView() {
			// Both old timers are removed before Visit and the battle check register new ones;
			// without this, callbacks would pile up on every group change.
			if (_timer != null) {
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}
			if (_conquerTimer != null) {
				TimerController.DeregisterTimer(_conquerTimer);
				_conquerTimer = null;
			}
			
			// Resets the layout to its default: the button is visible and the height is 650,
			// anchored at -325 (minus half the height). Visit(IGroupProfile) may shrink it to 530
			// for the player's own group, and that state must not survive a later rebuild.
			startBattle.SetActive(true);
			
			RectTransform tr = transform as RectTransform;
			tr.sizeDelta = new Vector2(tr.rect.width, 650f);
			tr.anchoredPosition = new Vector2(tr.anchoredPosition.x, -325f);

			// Calls the Visit overload matching the owner's profile type.
			_sector.owner.Accept(this);

			// No end time, or an end time already past, means no running battle, so the start
			// button is fully enabled.
			if (!_sector.dtBattleEnd.HasValue || _sector.dtBattleEnd <= App.ServerNow) {
				activeBattleIndicator.SetActive(false);
				startBattle.GetComponent<CanvasGroup>().alpha = 1;
				startBattle.interactable = true;
			} else if (_sector.dtBattleEnd.HasValue && _sector.dtBattleEnd > App.ServerNow) {
				activeBattleIndicator.SetActive(true);
				// The countdown text is only reassigned when the formatted value changes, which
				// avoids needless UI updates each tick.
				_timer = TimerController.RegisterTimer(_sector.dtBattleEnd.Value, (double remaining) => {
					var countdownText = Utilities.FormatTime(remaining);
						if (countdownText != activeBattleCountdown.text)
							activeBattleCountdown.text = countdownText;
				});
				startBattle.GetComponent<CanvasGroup>().alpha = 0.35f;
				startBattle.interactable = false;
			} 
			
			// Dims the unit types the sector lacks and shows the total defender count.
			int armyUnits = UnitImage.SetAvailability(unitImages, _sector.units);
			unitCount.text = armyUnits.ToString("N0");
		}
		
		public void OnStartBattleClick() {
			battle.BattleTargetModel data = new battle.BattleTargetModel(_sector.sectorID, _sector.owner, _sector.units, _sector.positions, _sector.skin);
			// The callback given to FadeTo reopens this details page for the same sector index.
			scene.transitions.Transitions.FadeTo(new drataVio.town.GroupWarTownController.BattleStartState(data), () => Window.Show<GroupWarSectorDetailsPage>("groupWarSectorDetails", (GroupWarSectorDetailsPage sdp) => sdp.SetData(_sectorIndex)));
		}
		
		public override string GetTitle() {
			// The stored index is 0-based, so sector index 0 is titled as sector 1.
			return Models.i18n.Get("groupWar.sector.title", "sector", _sectorIndex + 1);
		}
		
		public void Visit(IUserProfile profile) {
			owner.text = profile.name;
			ownerImage.SetData(profile, true);
			rankContainer.SetActive(true);
			rankIcon.sprite = UserHelpers.RankIcon(profile);
			rankName.text = UserHelpers.RankText(profile);

			// The text is filled immediately from ServerNow minus dtConquer, so it is not empty
			// before the up-timer's first tick recomputes it from elapsed.
			detailsText.text = Models.i18n.Get("groupWar.sectorDetails.user", "name", profile.name.Bold().Color("#01AA98"), "duration", Utilities.FormatTime((App.ServerNow - _sector.dtConquer).TotalSeconds).Bold().Color("#00AA3D"), "points", _sector.points.ToString("N0").Bold().Color("#00AA3D"));
			_conquerTimer = TimerController.RegisterUpTimer(_sector.dtConquer, (double elapsed) => {
				detailsText.text = Models.i18n.Get("groupWar.sectorDetails.user", "name", profile.name.Bold().Color("#01AA98"), "duration", Utilities.FormatTime(elapsed).Bold().Color("#00AA3D"), "points", _sector.points.ToString("N0").Bold().Color("#00AA3D"));
			});

			// User owners continue into the group visit to show their group and, if it is the
			// player's own, hide the start button.
			profile.group.Accept(this);
		}
		
		public void Visit(INpcProfile profile) {
			owner.text = profile.name;
			ownerImage.SetData(profile, true);

			detailsText.text = Models.i18n.Get("groupWar.sectorDetails.npc", "name", profile.name.Bold().Color("#C35F5F"), "duration", Utilities.FormatTime((App.ServerNow - _sector.dtConquer).TotalSeconds).Bold().Color("#00AA3D"));
			_conquerTimer = TimerController.RegisterUpTimer(_sector.dtConquer, (double elapsed) => {
				detailsText.text = Models.i18n.Get("groupWar.sectorDetails.npc", "name", profile.name.Bold().Color("#C35F5F"), "duration", Utilities.FormatTime(elapsed).Bold().Color("#00AA3D"));
			});

			// NPC owners carry no rank or group, so both containers are hidden.
			rankContainer.SetActive(false);
			groupContainer.SetActive(false);
		}
		
		public void Visit(IGroupProfile profile) {
			groupContainer.SetActive(true);
			groupImage.SetData(profile, true);
			groupName.text = GroupHelpers.GroupText(profile);

			// The player cannot attack a sector held by their own group. The button is hidden and
			// the page shrinks to 530, re-anchored at -265 to match the new half height.
			if (GroupHelpers.IsMyGroup(profile)) {
				startBattle.SetActive(false);

				RectTransform tr = transform.GetComponent<RectTransform>();
				tr.sizeDelta = new Vector2(tr.rect.width, 530f);
				tr.anchoredPosition = new Vector2(tr.anchoredPosition.x, -265f);
			}
		}
		
		/// <summary>
		/// For an admin owner no owner details, rank, group or conquest timer are set.
		/// </summary>
		public void Visit(IAdminProfile profile) {
		}
	}
}
