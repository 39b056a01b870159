/*
 * Renders one row of the battle report list and opens that battle when its button is pressed. The
 * scroller hands each row a battle entry through SetData, which stores the entry and redraws the
 * row. The row shows a state icon picked from the owning page's sprite array, opponent details
 * filled through a visitor callback from the opponent profile, the end time, and a button coloured
 * by result. Pressing the button fetches the full battle info. A battle with no winner goes to
 * battle play, and any other battle opens the report screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using scene;
using scene.audio;
using scene.transitions;

namespace prefabs {

    public class BattleEntry : InfiniteScroller<GetBattles.BattleEntry>.Entry, IProfileView
    {
        public Image stateImage;
        public Text stateText;
        public Logo opponentLogo;
        public Image opponentRankIcon;
        public Text opponentName;
        public Text opponentRankName;
        public Text opponentGroupName;
        public Text timeText;
        public Image stateButtonImage;
        public Text stateButtonText;
        /// <summary>
        /// The owning page supplies the state sprites, so it must be assigned before any row is
        /// rendered.
        /// </summary>
        public BattleReportsPage _page;

        private GetBattles.BattleEntry _battleEntry;

        private static readonly Color winColor = new Color32(0x01, 0xad, 0xef, 0xff);
        private static readonly Color loseColor = new Color32(0xc3, 0x5f, 0x5f, 0xff);
        private static readonly Color activeColor = new Color32(0x00, 0xaa, 0x3d, 0xff);

        public int battleID
        {
            get { return _battleEntry.battleID; }
        }

        public override void SetData(GetBattles.BattleEntry data)
        {
            _battleEntry = data;
            RenderView();
        }

        private void RenderView()
        {
            stateImage.sprite = GetStateSprite();
            // Cleared here because only the NPC visitor sets this text, and only for challenges;
            // otherwise a reused row would keep an old challenge number.
            stateText.text = string.Empty;
            // Double dispatch: the profile calls back the Visit overload for its own kind, so
            // users and NPCs fill the opponent area differently and group or admin opponents
            // throw.
            _battleEntry.opponent.Accept(this);
            var dtEnd = _battleEntry.dtEnd.ToLocalTime();
            // Battles that ended today on the local clock show only the time, such as 14:05, and
            // older ones show a day.month.year date.
            if (dtEnd.Date == DateTime.Today)
            {
                timeText.text = dtEnd.ToString("HH:mm");
            }
            else
            {
                timeText.text = dtEnd.ToString("dd.MM.yyyy");
            }
            stateButtonImage.color = GetButtonColor();
            stateButtonText.text = GetButtonText();
        }

        public void Visit(IUserProfile profile)
        {
            // Re-enabled because a row reused after an NPC entry has these elements hidden.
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
            opponentRankIcon.SetActive(false);
            opponentRankName.SetActive(false);
            opponentGroupName.SetActive(false);
            if (_battleEntry.IsChallenge())
            {
                // The challenge number is the sector ID minus the first challenge sector ID, so a
                // battle in that first sector shows 0.
                stateText.text = (_battleEntry.sectorID - Constants.Sector.CHALLENGE_SECTOR_START_ID).ToString();
            }
            opponentName.text = profile.name;
            opponentLogo.SetData(profile, true);
        }

        public void Visit(IGroupProfile profile)
        {
            throw new NotSupportedException("groups cannot be opponents in a battle report!");
        }

        public void Visit(IAdminProfile profile)
        {
            throw new NotSupportedException("admins cannot be opponents in a battle report!");
        }

        private Sprite GetStateSprite()
        {
            // Checks run top to bottom and the first match wins, so a group-war result takes
            // precedence over role, and a defender result over a challenge. An entry matching no
            // case keeps -1, which the page's GetStateSprite rejects by throwing.
            var stateIndex = -1;
            if (_battleEntry.IsGroupWar() && _battleEntry.result == "win")
            {
                stateIndex = 5;
            }
            else if (_battleEntry.IsGroupWar() && _battleEntry.result == "lose")
            {
                stateIndex = 6;
            }
            else if (_battleEntry.role == "defender" && _battleEntry.result == "lose")
            {
                // With revengeID 0, sprite 7 is used while dtEnd plus revengeSeconds has not
                // passed on server time, otherwise sprite 0. For example, with revengeSeconds
                // 3600, a battle that ended 30 minutes ago gets 7.
                if (_battleEntry.revengeID == 0)
                {
                    if (_battleEntry.dtEnd.AddSeconds(Models.con.game.revengeSeconds) >= App.ServerNow)
                    {
                        stateIndex = 7;
                    }
                    else
                    {
                        stateIndex = 0;
                    }
                }
                else if (_battleEntry.revengeID > 0)
                {
                    // When this battle's ID is below revengeID the entry gets sprite 0, otherwise
                    // 8. A negative revengeID reaches sprite 9.
                    if (_battleEntry.battleID < _battleEntry.revengeID)
                    {
                        stateIndex = 0;
                    }
                    else
                    {
                        stateIndex = 8;
                    }
                }
                else
                {
                    stateIndex = 9;
                }
            }
            else if (_battleEntry.role == "defender" && _battleEntry.result == "win")
            {
                // A won defence with no revengeID, or with a revengeID above this battle's ID,
                // uses sprite 2, otherwise 9.
                if (_battleEntry.revengeID == 0 || _battleEntry.battleID < _battleEntry.revengeID)
                {
                    stateIndex = 2;
                }
                else
                {
                    stateIndex = 9;
                }
            }
            else if (_battleEntry.IsChallenge() && _battleEntry.result == "win")
            {
                stateIndex = 10;
            }
            else if (_battleEntry.IsChallenge() && _battleEntry.result == "lose")
            {
                stateIndex = 11;
            }
            else if (_battleEntry.role == "attacker" && _battleEntry.result == "lose")
            {
                stateIndex = 1;
            }
            else if (_battleEntry.role == "attacker" && _battleEntry.result == "win")
            {
                stateIndex = 3;
            }
            else if (_battleEntry.result == "none")
            {
                // Result none uses sprite 4 and, in the button helpers below, the active colour
                // and text.
                stateIndex = 4;
            }
            return _page.GetStateSprite(stateIndex);
        }

        private Color GetButtonColor()
        {
            // Any result other than win or lose gets the active colour, and GetButtonText follows
            // the same split.
            switch (_battleEntry.result)
            {
                case "win":
                    return winColor;
                case "lose":
                    return loseColor;
                default:
                    return activeColor;
            }
        }

        private string GetButtonText()
        {
            switch (_battleEntry.result)
            {
                case "win":
                    return Models.i18n.Get("win");
                case "lose":
                    return Models.i18n.Get("lose");
                default:
                    return Models.i18n.Get("active");
            }
        }

        public void OnButtonClick()
        {
            Sound.BUTTON.Play();
            // Loads the full battle by ID before deciding which screen to open.
            new GetBattleInfo(_battleEntry.battleID).Run(result =>
            {
                if (result.winner == "none")
                {
                    // FadeTo moves to the battle play built from the result, with a callback that
                    // shows the battleReports window.
                    Transitions.FadeTo(Controllers.battle.GetBattlePlay(result), () =>
                    {
                        Window.Show("battleReports");
                    });
                }
                else
                {
                    // A battle with a winner opens the report fullscreen, initialised with the
                    // result and false.
                    Fullscreen.Show<BattleReport>("battleReport", p => p.Init(result, false));
                }
            });
        }
    }
}
