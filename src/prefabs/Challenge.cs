/*
 * Challenge window for picking a level and starting a challenge battle. On enable it listens for
 * user-model changes and requests the challenge overview, keeping a loading container up until
 * RefreshRanking fills the top-three and nearby-range rows. Each user refresh recomputes the
 * highest selectable level, syncs the slider and redraws rank progress. Slider moves go through
 * OnSliderChanged into SetLevel, which reads config tables indexed by level minus one. Start turns
 * the chosen level's counts into units and positions and fades into the battle.
 */
using battle;
using drataVio;
using drataVio.core;
using drataVio.core.actions;
using drataVio.models;
using drataVio.models.profiles;
using drataVio.town;
using scene;
using scene.audio;
using scene.transitions;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class Challenge : FullscreenWindow
    {
        public GameObject rankingContainer;
        public GameObject rankingLoadingContainer;
        public RankingChallengeEntry[] rankingTopThree;
        public RankingChallengeEntry[] rankingMyRange;

        public Text levelText;
        public Slider levelSlider;
        public ChallengeUnit[] units;

        public ChallengeAwardEntry awardPrefab;
        public GameObject awardContainer;
        /// <summary>
        /// Award rows for the shown level, rebuilt inside SetLevel between Mark and Trim.
        /// </summary>
        private GOPool<ChallengeAwardEntry> _awardPool;

        public Image rankImage;
        public Text rankText;
        public Slider rankSlider;
        public Text rankProgressText;
        public Text rankBonusText;

        /// <summary>
        /// Selected level, 1-based; it stays 0 until the first Refresh sets it.
        /// </summary>
        private int _level;

        public void Awake()
        {
            _awardPool = GOPool.Create(awardPrefab);
        }

        public void OnEnable()
        {
            Models.AddListener(Models.Types.user, Refresh);

            rankingContainer.SetActive(false);
            rankingLoadingContainer.SetActive(true);
            new GetChallengeOverview().Run(RefreshRanking);
        }

        public void OnDisable()
        {
            Models.RemoveListener(Refresh);
        }

        private void Refresh()
        {
            int maxLevel = GetMaxLevel();
            // Jumps to the maximum when nothing is chosen yet or the choice sits one below it. For
            // example, if the max rises from 5 to 6 while 5 is selected, the selection moves to 6;
            // lower choices are kept.
            if (_level == 0 || _level == maxLevel - 1)
            {
                _level = maxLevel;
            }
            levelSlider.maxValue = maxLevel;
            // Assigning a Unity Slider the value it already has raises no change event, so
            // SetLevel is called directly to redraw.
            if ((int)levelSlider.value != _level)
            {
                levelSlider.value = _level;
            }
            else
            {
                SetLevel(_level);
            }

            RefreshRank();
        }

        private void RefreshRank()
        {
            int rank = Models.user.challengeRank;
            int challengeRankPoints = Models.user.challengeRankPoints;
            rankText.text = rank.ToString();
            // Rank icons are keyed by the rank rounded down to a multiple of ten, so rank 37 uses
            // the icon for 30.
            rankImage.sprite = ResourceHolder.challengeRanksNamed[rank - rank % 10];
            rankBonusText.text = Models.i18n.Get("challenge.rankBonus", "bonus", rank);

            // challengeRanks holds cumulative thresholds, and progress is measured inside the
            // current band. For example, with {100, 250}, rank 1 and 180 points: start 100, total
            // 150, progress 80, slider about 53.
            int[] ranks = Models.con.challengeRanks;
            if (rank < ranks.Length)
            {
                int startPoints = rank == 0 ? 0 : ranks[rank - 1];
                int totalPoints = ranks[rank] - startPoints;
                // Capped so points beyond the next threshold never push the slider past full.
                int rankPoints = Math.Min(challengeRankPoints - startPoints, totalPoints);

                rankSlider.value = (float) rankPoints / totalPoints * 100;
                rankProgressText.text = Utilities.ShortNum(rankPoints, false) + " / " + Utilities.ShortNum(totalPoints, false);
            }
            else
            {
                // Past the last threshold there is no next band, so the slider is full and only
                // the points above the final threshold are shown.
                rankSlider.value = 100;
                rankProgressText.text = Utilities.ShortNum(challengeRankPoints - ranks[ranks.Length - 1], false);
            }
        }

        private void RefreshRanking(GetChallengeOverview.Result result)
        {
            int position = 0;
            foreach (RankingChallengeEntry entry in rankingTopThree)
            {
                if (result.topPlayersRanking.Length <= position)
                {
                    entry.SetActive(false);
                    continue;
                }
                // SetPosition gets the zero-based slot index, but Visit sets the position again
                // from the profile, so the shown number comes from the server entry. Slots beyond
                // the result length are hidden.
                entry.SetPosition(position++).Visit(result.topPlayersRanking[position - 1] as UserProfile);
                entry.SetActive(true);
            }

            position = 0;
            foreach (RankingChallengeEntry entry in rankingMyRange)
            {
                if (result.myRangeRanking.Length <= position)
                {
                    entry.SetActive(false);
                    continue;
                }
                entry.SetPosition(position++).Visit(result.myRangeRanking[position - 1] as UserProfile);
                entry.SetActive(true);
            }
            rankingLoadingContainer.SetActive(false);
            rankingContainer.SetActive(true);
        }

        private void SetLevel(int level)
        {
            int maxLevel = GetMaxLevel();
            // Clamped to 1..max so every level-minus-one index below stays in range.
            _level = Math.Max(1, Math.Min(level, maxLevel));
            levelText.text = Models.i18n.Get("challenge.level", "level", _level);

            int[] unitNums = Models.con.challengeUnits[_level - 1];
            // Integer average of the level's counts, which each unit's tint is measured against.
            // For example, {10, 20, 30} gives 20.
            int avg = unitNums.Sum() / unitNums.Length;
            for (int i = 0, count = units.Length; i < count; i++)
            {
                units[i].SetData(unitNums[i], avg);
            }

            _awardPool.Mark();
            int exp = Models.con.challengeRankPoints[_level - 1];
            // Rank points are always listed first, before the level's rewards.
            _awardPool.AddTo(awardContainer).SetData("exp", exp);
            Dictionary<string, int> rewards = Models.con.challengeAwards[_level - 1];
            foreach (var kv in rewards)
            {
                // Below the highest unlocked level, only a money row appears, with -1 so its
                // amount shows as "?", and other rewards are left out. Real amounts appear only at
                // the maximum level.
                if (_level != maxLevel)
                {
                    if (kv.Key == "money")
                    {
                        _awardPool.AddTo(awardContainer).SetData(kv.Key, -1);
                    }
                }
                else
                {
                    _awardPool.AddTo(awardContainer).SetData(kv.Key, kv.Value);
                }
            }
            _awardPool.Trim();
        }

        private int GetMaxLevel()
        {
            return Math.Min(Models.user.challengeLevel + 1, Models.con.challengeUnits.Length);
        }

        public void OnSliderChanged()
        {
            SetLevel((int) levelSlider.value);
        }

        public void OnStartButtonClick()
        {
            Sound.BUTTON.Play();
            // Index i of the level's counts matches defenseUnits[i]; types with zero or fewer
            // units are left out of the battle.
            int[] unitNums = Models.con.challengeUnits[_level - 1];
            Dictionary<string, int> units = new Dictionary<string, int>();
            for (int i = 0, count = unitNums.Length; i < count; i++)
            {
                int num = unitNums[i];
                if (num <= 0) continue;
                units.Add(Models.con.defenseUnits[i].type, num);
            }

            // The largest groups take the strongest positions. Units are ordered by count
            // descending, with the name breaking ties, and positions by effectValue then position,
            // both descending. The c-th unit takes the c-th position.
            var orderedUnits = units.OrderByDescending(e => e.Value)
                .ThenBy(e => e.Key);
            List<Constants.UnitPosition> positions = Models.con.defensePositions
                .OrderByDescending(e => e.effectValue)
                .ThenByDescending(e => e.position).ToList();
            Dictionary<string, int> tacticsToPositions = new Dictionary<string, int>();
            int c = 0;
            foreach (var orderedUnit in orderedUnits)
            {
                tacticsToPositions.Add(orderedUnit.Key, positions[c++].position);
            }
            // The sector ID is the first challenge sector ID plus the level; the callback reopens this
            // window after the battle.
            BattleTargetModel target = new BattleTargetModel(Constants.Sector.CHALLENGE_SECTOR_START_ID + _level, new NpcProfile("wildBunchGang"), units, tacticsToPositions, "default");
            Transitions.FadeTo(new ChallengeTownController.BattleStartState(target), () =>
            {
                Fullscreen.Show("challenge");
            });
        }
    }
}
