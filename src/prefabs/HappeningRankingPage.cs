/*
 * Ranking page for the current happening. On enable it requests either the top ranking or the
 * range around the player. It fills the player's own rows and the leader slots, then shows the
 * list or a no-data hint. While the happening is active, a registered timer keeps a countdown in
 * the description, and the timer is cleared on disable. Toggling the range flips a flag, reloads
 * the ranking and opens the current-ranking panel when switching to the player's range.
 */
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;
using scene.audio;

namespace prefabs
{
	public class HappeningRankingPage : Page
	{
		public RankingEntry myRank;
		public HofLeader[] leaders;
		public Text description;
		public GameObject currentRanking;
		public RankingEntry myRankToggle;
		public GameObject highlighter;
		public RankingScroller rankingScroller;
		public GameObject loadingHint;
		public GameObject noDataHint;

		/// <summary>
		/// True requests the ranking around the player instead of the top; the flag also drives the
		/// highlighter.
		/// </summary>
		private bool _myRange;
		private TimerController.Timer _timer;

		public override string GetTitle()
		{
			return Models.i18n.Get("happening.titlePrefix") + 
			       Models.i18n.Get("happening." + Models.all.happening.type + ".title")
			+ Models.i18n.Get("happening.titleSuffix");
		}

		private void Awake()
		{
			// Reward labels expect at least three leader slots, ordered first to third.
			leaders[0].SetReward(Models.con.game.happeningCoinsFirst);
			leaders[1].SetReward(Models.con.game.happeningCoinsSecond);
			leaders[2].SetReward(Models.con.game.happeningCoinsThird);
		}

		private void OnEnable()
		{
			Refresh();
		}

		private void OnDisable()
		{
			ClearTimer();
		}

		private void ClearTimer()
		{
			if (_timer != null)
			{
				TimerController.DeregisterTimer(_timer);
				_timer = null;	
			}
		}
		
		private void SetTimer()
		{
			// Cleared first, so each call keeps at most one registered timer.
			ClearTimer();

			var descriptionText = Models.i18n.Get("happening." + Models.all.happening.type + ".description");
			SetDescription(descriptionText,
				(Models.all.happening.dtEnd - App.ServerNow).TotalSeconds);
			if (Models.all.happening.IsActive())
			{
				// When dtEnd is reached, done calls SetTimer again. If the happening is no longer
				// active then, the description drops the countdown and no new timer is registered.
				_timer = TimerController.RegisterTimer(Models.all.happening.dtEnd,
					remainingSeconds => SetDescription(descriptionText, remainingSeconds), 
					done: () => SetTimer());
			}
		}

		private void SetDescription(string descriptionText, double remaining)
		{
			// Only while active, the description gets an extra bold line with the remaining time
			// formatted by FormatTime in green.
			if (Models.all.happening.IsActive())
			{
					var colorTime = Utilities.FormatTime(remaining).Color("#00AA3D");
					description.text = descriptionText + "\n" 
					                                   + Models.i18n.Get("happening.activeTime", "time", colorTime).Bold();
			}
			else
			{
				description.text = descriptionText;
			}
		}

		private void Refresh()
		{
			loadingHint.SetActive(true);
			noDataHint.SetActive(false);
			rankingScroller.SetActive(false);
			// The highlighter follows the mode at once and is set again after the result arrives.
			highlighter.SetActive(_myRange);

			var get = new GetRankingHappening(_myRange);
			get.Run(result =>
			{
				loadingHint.SetActive(false);
				
				// The player entry is visited into both the fixed my-rank row and the toggle row.
				result.player.Accept(myRank);
				SetLeaders(result);
				result.player.Accept(myRankToggle);
				highlighter.SetActive(_myRange);

				SetTimer();
				
				if (result.ranking.Length == 0)
				{
					noDataHint.SetActive(true);
				}
				else
				{
					rankingScroller.SetData(result.ranking);
					rankingScroller.SetActive(true);
				}
			});
		}

		private void SetLeaders(GetRankingHappening.Result result)
		{
			// Loops over the slots, so result.leaders needs at least as many entries as there are
			// slots.
			for (int i = 0, cnt = leaders.Length; i < cnt; i++)
			{
				result.leaders[i].Accept(leaders[i]);
			}
		}

		public void OnShowCurrentClick()
		{
			Sound.BUTTON.Play();
			currentRanking.SetActive(true);
		}

		public void OnHideCurrentClick()
		{
			Sound.BUTTON.Play();
			currentRanking.SetActive(false);
		}

		private void ShowMyRange(bool myRange)
		{
			// Reloads only on a real mode change; the current-ranking panel opens whenever the
			// player's range is on.
			if (_myRange != myRange)
			{
				_myRange = myRange;
				Refresh();
			}

			if (_myRange)
			{
				currentRanking.SetActive(true);
			}
		}

		public void OnToggleMyRangeClick()
		{
			Sound.BUTTON.Play();
			ShowMyRange(!_myRange);
		}
	}
}
