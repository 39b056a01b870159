/*
 * One row of the revenge list, showing the opponent and a countdown to the end of the revenge
 * window. SetData stores the entry and redraws the row. The opponent profile calls back Visit,
 * where only user profiles are accepted, and a timer registered with TimerController updates the
 * remaining-time text. The timer is released when the row is redrawn or disabled. The button loads
 * the revenge opponent and opens the revenge details window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using drataVio;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene.audio;
using scene.transitions;
using drataVio.core;

namespace prefabs {
    public class RevengeEntry : InfiniteScroller<GetPossibleRevenges.RevengeEntry>.Entry, IProfileView
    {
        public Logo opponentLogo;
        public Image opponentRankIcon;
        public Text opponentName;
        public Text opponentRankName;
        public Text opponentGroupName;
        public Text timeText;

        private GetPossibleRevenges.RevengeEntry _revengeEntry;
        /// <summary>
        /// At most one timer is held. It is deregistered before being replaced and on disable, so a
        /// reused or hidden row leaves no timer writing to it.
        /// </summary>
        private TimerController.Timer _timer;

        public int battleID
        {
            get { return _revengeEntry.battleID; }
        }

        public override void SetData(GetPossibleRevenges.RevengeEntry data)
        {
            _revengeEntry = data;
            RenderView();
        }

        /// <summary>
        /// Nothing re-registers the timer on enable, so the countdown restarts only with the next
        /// SetData.
        /// </summary>
        private void OnDisable()
        {
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
        }

        private void RenderView()
        {
            _revengeEntry.opponent.Accept(this);
            if (_timer != null)
            {
                TimerController.DeregisterTimer(_timer);
                _timer = null;
            }
            _timer = TimerController.RegisterTimer(_revengeEntry.dtRevengeEnd, OnSecondTick, 1);
            // The text is also set at once, from dtRevengeEnd minus server time, so it does not
            // wait for the first tick.
            OnSecondTick(( _revengeEntry.dtRevengeEnd - App.ServerNow).TotalSeconds);
        }

        private void OnSecondTick(double remaining)
        {
            // Remaining seconds, which can be negative once the window has passed, are formatted
            // by Utilities.FormatTime.
            timeText.text = Utilities.FormatTime(remaining);
        }

        public void Visit(IUserProfile profile)
        {
            opponentRankIcon.SetActive(true);
            opponentRankName.SetActive(true);
            opponentGroupName.SetActive(true);
            opponentLogo.SetData(profile, true);
            opponentName.text = profile.name;
            opponentRankIcon.sprite = UserHelpers.RankIcon(profile);
            opponentRankName.text = UserHelpers.RankText(profile);
            opponentGroupName.text = UserHelpers.GroupText(profile);
        }

        public void Visit(INpcProfile profile)
        {
            throw new NotSupportedException("only users can be target of a revenge!");
        }

        public void Visit(IGroupProfile profile)
        {
            throw new NotSupportedException("only users can be target of a revenge!");
        }

        public void Visit(IAdminProfile profile)
        {
            throw new NotSupportedException("only users can be target of a revenge!");
        }

        public void OnButtonClick()
        {
            Sound.BUTTON.Play();
            // Fetches the revenge opponent for this battle ID and opens the revengeDetails window
            // with it.
            new GetRevengeOpponent(_revengeEntry.battleID).Run(result =>
                {
                    Window.Show<RevengeDetailsPage>("revengeDetails", p => p.UpdateData(result.revenge));
                }
            );

        }
    }
}
