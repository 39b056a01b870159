/*
 * Displays leaderboards. Profiles are shown through the IProfileView visitor: a view hands itself
 * to a profile's Accept, which chooses the matching Visit overload. Entry classes render user or
 * group profiles in the infinite-scrolling RankingScroller and in top-three leader slots.
 * RankingPage loads one ranking through GetRanking. HofPage loads a monthly hall of fame through
 * GetRankingHof, with a month picker and a countdown to the end of the current server month. Both
 * pages show a loading hint until the request's callback arrives, then show either the scroller or
 * a no-data hint, and can toggle between the full list and the range around the player.
 */
using System;
using drataVio;
using drataVio.attribute;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Page = prefabs.Page;

namespace prefabs
{
    /// <summary>
    /// Base for scroller entries. Every Visit throws NotImplementedException, so a subclass must
    /// override the overload for each profile kind it will be given.
    /// </summary>
    public abstract class ARankingEntry : RankingScroller.Entry, IProfileView
    {
        public abstract void SetPosition(int position);

        /// <summary>
        /// Rendering is left to whichever Visit overload the profile's Accept calls.
        /// </summary>
        public override void SetData(IProfile data)
        {
            data.Accept(this);
        }

        public virtual void Visit(IUserProfile profile)
        {
            throw new NotImplementedException();
        }

        public virtual void Visit(INpcProfile profile)
        {
            throw new NotImplementedException();
        }

        public virtual void Visit(IGroupProfile profile)
        {
            throw new NotImplementedException();
        }

        public virtual void Visit(IAdminProfile profile)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// One of the three hall-of-fame leader slots, with the same user and group layout as
    /// RankingEntry plus a coin reward text.
    /// </summary>
    public class HofLeader : MonoBehaviour, IProfileView
    {
        public Logo logo;
        public Text textTop;
        public Text textMiddle;
        public Text textBottom;
        public Text textReward;
        public Text textScore;

        public void SetReward(int reward)
        {
            textReward.text = reward.ToString("N0");
        }

        public void Visit(IUserProfile profile)
        {
            var user       = profile as GetRanking.UserRankProfile;
            textScore.text = user.score.ToString("N0");
            textTop.text   = user.name;
            logo.SetData(user, true);
            logo.gameObject.SetActive(true);
            textMiddle.text = Models.i18n.Get("rank_" + user.rank);
            // textBottom is optional, so the Unity object truthiness check guards it.
            if (textBottom) textBottom.text = UserHelpers.GroupText(profile);
        }

        public void Visit(IGroupProfile profile)
        {
            var group      = profile as GetRanking.GroupRankProfile;
            textScore.text = group.score.ToString("N0");
            logo.gameObject.SetActive(true);
            // A groupID of 0 marks the entry as having no group. The logo is hidden and a "no
            // group" label replaces the name and founder line.
            if (group.groupID != 0)
            {
                logo.SetData(group, true);
                textTop.text    = group.name;
                textMiddle.text = Models.i18n.Get("founder") + ": " + group.bossName;
            }
            else
            {
                logo.gameObject.SetActive(false);
                textTop.text    = Models.i18n.Get("ranking.noGroup");
                textMiddle.text = String.Empty;
            }

            if (textBottom != null)
                textBottom.text = Models.i18n.Get("groupMembers") + ": " + group.numMembers + "/" + Group.MAX_MEMBERS;
        }

        public void Visit(INpcProfile profile)
        {
            throw new NotImplementedException();
        }

        public void Visit(IAdminProfile profile)
        {
            throw new NotImplementedException();
        }
    }


    public class HofPage : TabPage
    {
        public string rankingType;
        public ListBox ddlMonth;
        public RankingEntry myRank;
        public HofLeader[] leaders;
        public Text remaining;
        public GameObject currentRanking;
        public RankingEntry myRankToggle;
        public GameObject highlighter;

        public RankingScroller rankingScroller;
        public GameObject loadingHint;
        public GameObject noDataHint;

        private GetRankingHof.RankingType _type;
        /// <summary>
        /// True while only the range around the player is requested; the highlighter mirrors it.
        /// </summary>
        private bool _myRange;

        TimerController.Timer _timer;

        public override string GetTitle()
        {
            return Models.i18n.Get("ranking." + rankingType);
        }

        private void Awake()
        {
            // Exactly "hof" selects the user hall of fame. Any other value, including a typo,
            // selects the group one.
            _type = rankingType == "hof"
                        ? GetRankingHof.RankingType.HOF
                        : GetRankingHof.RankingType.GROUP_HOF;

            // Rewards are set once in Awake for slots 0 to 2, so leaders needs at least three
            // entries.
            leaders[0].SetReward(rankingType == "hof"
                                     ? Models.con.game.hofUsersCoinsFirst
                                     : Models.con.game.hofGroupsCoinsFirst);
            leaders[1].SetReward(rankingType == "hof"
                                     ? Models.con.game.hofUsersCoinsSecond
                                     : Models.con.game.hofGroupsCoinsSecond);
            leaders[2].SetReward(rankingType == "hof"
                                     ? Models.con.game.hofUsersCoinsThird
                                     : Models.con.game.hofGroupsCoinsThird);
            ddlMonth.onValueChanged += OnMonthSelected;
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

        public void OnMonthSelected(ListBox aListBox)
        {
            Refresh();
        }

        private void SetTimer()
        {
            ClearTimer();

            var serverNow    = App.ServerNow;
            // The countdown runs to midnight on the first of the next server month. For example, a
            // server time of 20 March 14:00 counts down to 1 April 00:00.
            var serverMonth  = new DateTime(serverNow.Year, serverNow.Month, 1);
            var nextMonth    = serverMonth.AddMonths(1);
            var serverMonthFormatted = serverNow.ToString("MMMM").ToUpper().Bold().Color("#00AA3DFF");
            SetRemaining((nextMonth - serverNow).TotalSeconds, serverMonthFormatted);
            _timer = TimerController.RegisterTimer(nextMonth, delegate(double remainingSeconds) {                                                                      
                SetRemaining(remainingSeconds,serverMonthFormatted);
            }, 1, SetTimer);
        }

        private void SetRemaining(double remainingSeconds, string serverMonthFormatted)
        {
            var formatedTime = Utilities.FormatTime(remainingSeconds).Bold().Color("#00AA3DFF");
            remaining.text = Models.i18n.Get("hof.remaining", "month", serverMonthFormatted, "remaining", formatedTime);
        }

        private void Refresh()
        {
            loadingHint.SetActive(true);
            rankingScroller.SetActive(false);
            noDataHint.SetActive(false);
            highlighter.SetActive(_myRange);
            // A selected index of -1 means no month is picked yet; it falls back to index 0.
            var selectedIndex = ddlMonth.GetSelectedIndex() != -1
                                    ? ddlMonth.GetSelectedIndex()
                                    : 0;
            new GetRankingHof(_type, _myRange, selectedIndex).Run(delegate(GetRankingHof.Result result)
            {
                loadingHint.SetActive(false);
                ddlMonth.SetOptions(result.yearMonth);
                ddlMonth.SetSelectedIndex(result.yearMonthIndex);
                // The month picker is enabled only when the server returns at least two months to
                // choose from.
                ddlMonth.enabled = result.yearMonth.Length >= 2;
                // The player's own entry is rendered in both myRank and myRankToggle from the same
                // profile.
                result.player.Accept(myRank);
                SetLeaders(result);
                result.player.Accept(myRankToggle);
                highlighter.SetActive(_myRange);
                // A page disabled while the request ran keeps no timer; OnEnable refreshes again.
                if (isActiveAndEnabled)
                {
                    SetTimer();
                }
                if (result.ranking.Length == 0)
                {
                    noDataHint.SetActive(true);
                }
                else
                {
                    rankingScroller.SetData(result.ranking, false);
                    rankingScroller.SetActive(true);
                }
            });
        }

        private void SetLeaders(GetRankingHof.Result result)
        {
            // SetLeaders loops over the leader slots, so result.leaders must have at least as many
            // entries as leaders.
            for (int i = 0, n = leaders.Length; i < n; ++i)
                result.leaders[i].Accept(leaders[i]);
        }

        public void OnShowCurrentClick()
        {
            scene.audio.Sound.BUTTON.Play();
            currentRanking.SetActive(true);
        }

        public void OnHideCurrentClick()
        {
            scene.audio.Sound.BUTTON.Play();
            currentRanking.SetActive(false);
        }

        /// <summary>
        /// A refresh runs only when the range actually changes. Turning the range on also opens the
        /// current-ranking panel, but turning it off leaves the panel as it is.
        /// </summary>
        private void ShowMyRange(bool myRange)
        {
            if (_myRange != myRange)
            {
                _myRange = myRange;
                Refresh();
            }

            if (_myRange)
                currentRanking.SetActive(true);
        }

        public void OnToggleMyRangeClick()
        {
            scene.audio.Sound.BUTTON.Play();
            ShowMyRange(!_myRange);
        }
    }

    public class RankingEntry : ARankingEntry
    {
        public Text _textPosition;
        public Logo _logo;
        public Image _imgPosition;
        public Image _imgRank;
        public Text _textTop;
        public Text _textMiddle;
        public Text _textScore;
        public Sprite[] _positionSprites;
        /// <summary>
        /// Optional bottom text; the Visit methods check it before writing.
        /// </summary>
        [IgnoreOnCheck] public Text _textBottom;

        public override void SetPosition(int position)
        {
            // Positions of 0 or below show "-". Positions 1 to 3 use sprites 0 to 2, and any other
            // position uses sprite 3. For example, position 2 gives sprite 1, and position 57 or 0
            // gives sprite 3. _positionSprites therefore needs four entries.
            _textPosition.text = position <= 0 ? "-" : position.ToString();
            if (position >= 1 && position <= 3)
                _imgPosition.sprite = _positionSprites[position - 1];
            else
                _imgPosition.sprite = _positionSprites[3];
        }

        public override void Visit(IUserProfile profile)
        {
            var user       = profile as GetRanking.UserRankProfile;
            SetPosition(user.position);
            _textScore.text = user.score.ToString("N0");
            _textTop.text   = user.name;
            _logo.SetData(user, true);
            _logo.gameObject.SetActive(true);
            _textMiddle.text = Models.i18n.Get("rank_" + user.rank);
            // The rank icon is shown for users and hidden again in the group overload, so a reused
            // entry never keeps the wrong state.
            _imgRank.gameObject.SetActive(true);
            _imgRank.sprite = Models.con.GetRankSprite(user.rank);
            if (_textBottom) _textBottom.text = UserHelpers.GroupText(profile);
        }

        public override void Visit(INpcProfile profile)
        {
            throw new NotImplementedException();
        }

        public override void Visit(IGroupProfile profile)
        {
            var group      = profile as GetRanking.GroupRankProfile;
            SetPosition(group.position);
            _textScore.text = group.score.ToString("N0");
            _logo.gameObject.SetActive(true);
            if (group.groupID != 0)
            {
                _logo.SetData(group, true);
                _textTop.text    = group.name;
                _textMiddle.text = Models.i18n.Get("founder") + ": " + group.bossName;
            }
            else
            {
                _logo.gameObject.SetActive(false);
                _textTop.text    = Models.i18n.Get("ranking.noGroup");
                _textMiddle.text = string.Empty;
            }

            _imgRank.gameObject.SetActive(false);

            if (_textBottom != null)
                _textBottom.text = Models.i18n.Get("groupMembers") + ": " + group.numMembers + "/" + Group.MAX_MEMBERS;
        }

        public override void Visit(IAdminProfile profile)
        {
            throw new NotImplementedException();
        }
    }

    public class RankingPage : TabPage
    {
        public string rankingType;
        public RankingScroller rankingScroller;
        public GameObject loadingHint;
        public GameObject noDataHint;
        public ARankingEntry _myRank;
        public GameObject highlighter;

        private GetRanking.RankingType _type;
        private bool _myRange;

        public override string GetTitle()
        {
            return Models.i18n.Get("ranking." + rankingType);
        }

        private void Awake()
        {
            // The ranking type is parsed once from the serialized string.
            _type = GetRanking.RankingType.FromString(rankingType);
        }

        private void OnEnable()
        {
            Refresh();
        }

        public void Refresh()
        {
            loadingHint.SetActive(true);
            noDataHint.SetActive(false);
            rankingScroller.SetActive(false);
            highlighter.SetActive(_myRange);
            new GetRanking(_type, _myRange).Run(delegate(GetRanking.Result result)
                                                {
                                                    loadingHint.SetActive(false);
                                                    // _myRank is the abstract entry type, so any
                                                    // subclass can render the player's own profile.
                                                    result.player.Accept(_myRank);
                                                    if (result.ranking.Length == 0)
                                                    {
                                                        noDataHint.SetActive(true);
                                                    }
                                                    else
                                                    {
                                                        rankingScroller.SetData(result.ranking, false);
                                                        rankingScroller.SetActive(true);
                                                    }
                                                });
        }

        public void OnToggleRangeClick()
        {
            // Flipping the range always triggers a new request.
            _myRange = !_myRange;
            Refresh();
        }
    }

    /// <summary>
    /// Scroller entry for challenge rankings. User rows add a challenge-rank badge and number, and
    /// group rows render like RankingEntry.
    /// </summary>
    public class RankingPveEntry : ARankingEntry
    {
        public Text _textPosition;
        public Logo _logo;
        public Image _imgPosition;
        public Image _imgChallengeRank;
        public Text _textChallengeRank;
        public Text _textTop;
        public Text _textMiddle;
        public Text _textScore;
        public Sprite[] _positionSprites;
        [IgnoreOnCheck] public Text _textBottom;

        public override void SetPosition(int position)
        {
            _textPosition.text = position <= 0 ? "-" : position.ToString();
            if (position >= 1 && position <= 3)
                _imgPosition.sprite = _positionSprites[position - 1];
            else
                _imgPosition.sprite = _positionSprites[3];
        }

        public override void Visit(IUserProfile profile)
        {
            // Unlike RankingEntry, this entry expects the challenge profile type for users.
            var user       = profile as GetRanking.UserChallengeRankProfile;
            SetPosition(user.position);
            _textScore.text = user.score.ToString("N0");
            _textTop.text   = user.name;
            _logo.SetData(user, true);
            _logo.gameObject.SetActive(true);
            _textMiddle.text = Models.i18n.Get("rank_" + user.rank);
            _imgChallengeRank.SetActive(true);
            // The badge sprite is keyed by the challenge rank rounded down to a multiple of 10,
            // while the text shows the exact value. For example, 47 looks up key 40 and displays
            // "47".
            _imgChallengeRank.sprite = ResourceHolder.challengeRanksNamed[user.challengeRank - (user.challengeRank % 10)];
            _textChallengeRank.text = user.challengeRank.ToString();
            if (_textBottom) _textBottom.text = UserHelpers.GroupText(profile);
        }

        public override void Visit(INpcProfile profile)
        {
            throw new NotImplementedException();
        }

        public override void Visit(IGroupProfile profile)
        {
            var group      = profile as GetRanking.GroupRankProfile;
            SetPosition(group.position);
            _textScore.text = group.score.ToString("N0");
            _logo.gameObject.SetActive(true);
            if (group.groupID != 0)
            {
                _logo.SetData(group, true);
                _textTop.text    = group.name;
                _textMiddle.text = Models.i18n.Get("founder") + ": " + group.bossName;
            }
            else
            {
                _logo.gameObject.SetActive(false);
                _textTop.text    = Models.i18n.Get("ranking.noGroup");
                _textMiddle.text = String.Empty;
            }

            // The badge is hidden for groups so a reused entry does not keep a user's badge.
            _imgChallengeRank.SetActive(false);

            if (_textBottom != null)
                _textBottom.text = Models.i18n.Get("groupMembers") + ": " + group.numMembers + "/" + Group.MAX_MEMBERS;
        }

        public override void Visit(IAdminProfile profile)
        {
            throw new NotImplementedException();
        }
    }
    
    /// <summary>
    /// InfiniteScroller specialised for IProfile data. Its nested Entry type is the base of
    /// ARankingEntry.
    /// </summary>
    public class RankingScroller : InfiniteScroller<IProfile> {}
}
