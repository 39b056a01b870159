/*
 * Renders one row of a decoration's visitor list and lets the player jump to that visitor's town.
 * The scroller supplies the decoration through Init and each visitor through SetData. RenderView
 * then calls Accept on the visitor's profile, which calls back into the matching Visit overload,
 * and formats the visit time. Only user profiles are handled; the other Visit overloads throw.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using TownDecoration = drataVio.models.Constants.TownDecoration;
using drataVio.models.profiles;
using drataVio.models.types;
using drataVio.town;
using scene.transitions;

namespace prefabs
{
    public class VisitorEntry : InfiniteScroller<GetVisitors.VisitorEntry>.Entry, IProfileView
    {
        public Logo visitorLogo;
        public Image visitorRankIcon;
        public Text visitorName;
        public Text visitorRankName;
        public Text visitorGroupName;
        public Text timeText;

        private TownDecoration _decoration;
        private GetVisitors.VisitorEntry _visitorEntry;

        public override void Init(InfiniteScroller scroller)
        {
            // The scroller must be a VisitorsScroller, otherwise this cast throws.
            _decoration = ((VisitorsScroller)scroller).townDecoration;
        }

        public override void SetData(GetVisitors.VisitorEntry data)
        {
            _visitorEntry = data;
            RenderView();
        }

        private void RenderView()
        {
            _visitorEntry.visitor.Accept(this);
            // Visits from today show the local time of day; older ones show the local date.
            DateTime dt = _visitorEntry.dt.ToLocalTime();
            if (dt.Date == DateTime.Today)
            {
                timeText.text = dt.ToString("HH:mm");
            }
            else
            {
                timeText.text = dt.ToString("dd.MM.yyyy");
            }
        }

        public void Visit(IUserProfile profile)
        {
            // The rank and group fields are switched on for each user row.
            visitorRankIcon.SetActive(true);
            visitorRankName.SetActive(true);
            visitorGroupName.SetActive(true);
            visitorLogo.SetData(profile, true);
            visitorName.text = profile.name;
            visitorRankIcon.sprite = profile.RankIcon();
            visitorRankName.text = profile.RankText();
            visitorGroupName.text = profile.GroupText();
        }

        public void Visit(INpcProfile profile)
        {
            throw new System.NotSupportedException("only users can be visitors!");
        }

        public void Visit(IGroupProfile profile)
        {
            throw new System.NotSupportedException("only users can be visitors!");
        }

        public void Visit(IAdminProfile profile)
        {
            throw new System.NotSupportedException("only users can be visitors!");
        }

        public void OnButtonClick()
        {
            // Fades into visiting the visitor's town, passing a callback that reopens the visitors
            // list for the same decoration.
            Transitions.FadeTo(new TownController.VisitState(_visitorEntry.visitor), () =>
                Window.Show<VisitorsPage>("visitors", (visitorsPage) => visitorsPage.Init(_decoration)));
        }
    }
}
