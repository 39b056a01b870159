/*
 * Shows the current happening on its map region as a colour, an icon and a live countdown. While
 * enabled, it refreshes on every models.All.Changed event and replaces any running timer. A click
 * opens the window for the happening's phase.
 */
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.models;

namespace drataVio.map {
	public class HappeningRegionController : MonoBehaviour {
		public Region region;
		public GameObject icon;
		public Text countdown;

		/// <summary>
		/// Fixed presets for the four looks; flags left unset are false, so DEFAULT shows neither
		/// icon nor countdown.
		/// </summary>
		private class DisplayMode {
			public static DisplayMode DEFAULT = new DisplayMode {color = MapColors.happeningDefault};
			public static DisplayMode WARMUP = new DisplayMode {color = MapColors.happeningWarmup, hasIcon = true, hasCountdown = true};
			public static DisplayMode ACTIVE = new DisplayMode {color = MapColors.happeningActive, hasIcon = true, hasCountdown = true};
			public static DisplayMode COOLDOWN = new DisplayMode {color = MapColors.happeningCooldown, hasIcon = true};

			public Color color { get; private set; }
			public bool hasIcon { get; private set; }
			public bool hasCountdown { get; private set; }
		}

		/// <summary>
		/// At most one timer at a time; Refresh and OnDisable deregister it before dropping the
		/// reference.
		/// </summary>
		private core.TimerController.Timer _timer;

		void OnEnable() {
			models.All.Changed += OnAllChanged;
		}

		/// <summary>
		/// The countdown stops with the region; adding the handler in OnEnable refreshes the region
		/// at once and starts it again.
		/// </summary>
		void OnDisable() {
			models.All.Changed -= OnAllChanged;
			if (_timer != null) {
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}
		}

		private void OnAllChanged() {
			Refresh(Models.all.happening);
		}

		private void Refresh(All.Happening happening) {
			// Dropping the old timer first keeps a phase change from leaving two timers writing
			// the countdown.
			if (_timer != null) {
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}
			
			if (happening == null) {
				SetDisplayMode(DisplayMode.DEFAULT);
			} else if (happening.IsWarmup()) {
				// Warmup and active both count down to dtEnd; this direct call fills the text at
				// once, before the timer's first tick.
				UpdateCountdown((happening.dtEnd - App.ServerNow).TotalSeconds);
				_timer = TimerController.RegisterTimer(happening.dtEnd, UpdateCountdown, 1);
				SetDisplayMode(DisplayMode.WARMUP);
			} else if (happening.IsActive()) {
				UpdateCountdown((happening.dtEnd - App.ServerNow).TotalSeconds);
				_timer = TimerController.RegisterTimer(happening.dtEnd, UpdateCountdown, 1);
				SetDisplayMode(DisplayMode.ACTIVE);
			} else if (happening.IsCooldown()) {
				SetDisplayMode(DisplayMode.COOLDOWN);
			} else {
				// A happening in none of the three phases looks the same as no happening.
				SetDisplayMode(DisplayMode.DEFAULT);
			}
		}

		private void SetDisplayMode(DisplayMode mode) {
			region.SetColor(mode.color);
			icon.SetActive(mode.hasIcon);
			countdown.SetActive(mode.hasCountdown);
		}

		private void UpdateCountdown(double remaining) {
			countdown.text = Utilities.FormatTime(remaining);
		}

		public void HandleClick() {
			var happening = Models.all.happening;
			// Quest progress is reported on every click, before the phase is checked.
			Models.user.HandleClientQuestProgress(User.UserQuest.QuestObjective.ClientObjective.TEXAS);

			// Cooldown opens the same ranking window as active; a happening in no known phase
			// opens nothing.
			if (happening == null) {
				Dialog.Ok(Models.i18n.Get("happening.inactive.title"), Models.i18n.Get("happening.inactive.text"));
			} else if (happening.IsWarmup()) {
				prefabs.Window.Show("happeningWarmup");
			} else if (happening.IsActive()) {
				prefabs.Window.Show("happeningRanking");
			} else if (happening.IsCooldown()) {
				prefabs.Window.Show("happeningRanking");
			}
		}
	}
}
