/*
 * Renders one quest row in a scrolling list of UserQuest items and starts its track and claim
 * actions. SetData stores the quest and its config from GetCon, then RefreshView redraws the
 * background, icon, title, countdown, objective rows, progress bar and reward in that order. A
 * daily quest registers a countdown timer. RefreshCountdown and OnDisable share the timer field,
 * so each entry has at most one timer registered and none remains after the entry is disabled.
 */
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.types;
using static drataVio.models.User;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
	public class QuestEntry : InfiniteScroller<UserQuest>.Entry
	{
		public Image bg;
		public Image icon;
		public Image newMarker;
		public Text title;

		public QuestObjective[] objectives;

		public Slider progress;
		public Text progressText;
		public Text countdown;
		public QuestReward reward;

		public QuestRewardPopup rewardPopup;
		public Button trackingButton;

		private UserQuest _quest;
		private Constants.Quest _questCon;
		private static readonly Color _normalBg = new Color32(0, 0, 0, 96);
		private static readonly Color _trackedBg = new Color32(0, 170, 61, 32);
		/// <summary>
		/// Countdown timer for a daily quest; null when none is registered.
		/// </summary>
		private TimerController.Timer _timer;

		private void OnDisable()
		{
			// Once disabled, the entry gets no countdown updates until SetData runs again, because
			// only RefreshCountdown registers a timer.
			if (_timer != null)
			{
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}
		}

		public override void SetData(UserQuest data)
		{
			_quest = data;
			_questCon = _quest.GetCon();
			RefreshView();
		}

		private void RefreshView()
		{
			RefreshBg();
			RefreshIcon();
			RefreshTitle();
			RefreshCountdown();
			RefreshObjectives();
			RefreshProgress();
			RefreshReward();
		}

		private void RefreshBg()
		{
			bg.color = _quest.IsTracked() ? _trackedBg : _normalBg;
		}

		private void RefreshIcon()
		{
			icon.sprite = _questCon.GetIcon();
			newMarker.SetActive(_quest.isNew);
		}

		private void RefreshTitle()
		{
			var str = string.Empty;

			if (_questCon.isDaily)
			{
				str += ("[" + Models.i18n.Get("dailyQuest") + "] ").Color("#CCCCCC").Italic();
			}

			title.text = str + _questCon.GetTitle();
		}

		private void RefreshObjectives()
		{
			// Fills as many slots as both arrays allow, then hides the rest; e.g. 4 slots and 2
			// objectives set slots 0 and 1 and hide slots 2 and 3, while objectives beyond the
			// slot count are not shown.
			int i = 0, q = Math.Min(objectives.Length, _quest.objectives.Length);

			for (; i < q; i++)
			{
				objectives[i].SetData(_quest.objectives[i]);
			}

			for (; i < objectives.Length; i++)
			{
				objectives[i].Hide();
			}
		}

		private void RefreshReward()
		{
			reward.SetData(_quest);
		}

		private void RefreshCountdown()
		{
			countdown.SetActive(_questCon.isDaily);

			// The earlier timer is dropped first so that a quest shown before in this entry stops
			// writing into the countdown text.
			if (_timer != null)
			{
				TimerController.DeregisterTimer(_timer);
				_timer = null;
			}

			if (!_questCon.isDaily) return;
			// A daily quest must carry dtEnd; .Value throws InvalidOperationException when it is
			// null.
			DateTime dtEnd = _quest.dtEnd.Value;
			_timer = TimerController.RegisterTimer(dtEnd, OnCountdownTick, 1);
			// Calls the tick handler once directly so the text is filled before the first timer
			// callback.
			OnCountdownTick((dtEnd - App.ServerNow).TotalSeconds);
		}

		private void OnCountdownTick(double remaining)
		{
			countdown.text = Models.i18n.Get("dailyRemaining", "remaining", Utilities.FormatTime(remaining).Color("#00AA3D").Bold());
		}

		private void RefreshProgress()
		{
			// The bar shows only for a single objective whose required count is above 1; e.g.
			// required 10 with progress 3.5 shows 3.5/10, while required 1 hides the bar.
			var showBar = _quest.objectives.Length == 1 && _quest.objectives[0].required > 1;
			progress.SetActive(showBar);

			if (showBar)
			{
				var obj = _quest.objectives[0];
				progress.maxValue = obj.required;
				progress.value = obj.progress;
				progressText.text = obj.progress.ToString("#,0.##") + "/" + obj.required.ToString("N0");
			}
		}

		public void OnTrackQuestClick()
		{
			// when the claim button is shown but not interactable
			// do not toggle track status and show expanded quest
			if (reward.claimButton.gameObject.activeSelf && !reward.claimButton.interactable) return;

			new TrackQuest(
				new ActionButton(trackingButton),
				_quest.questID
			).Run();
		}

		public void OnClaimRewardClick()
		{
			// No claim starts while the tracking button is not interactable, which matches the
			// guard in OnTrackQuestClick.
			if (!trackingButton.interactable) return;

			// On success the popup shows the reward taken from the action result.
			new ClaimQuestReward(
				new ActionButton(reward.claimButton),
				_quest.questID
			).Run((result) => rewardPopup.Show(result.reward));
		}
	}
}
