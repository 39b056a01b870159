/*
 * Shows the player's rank progress and a two-column table of every rank configured in
 * Models.con.ranks. Each rank in the table is a RankItem. The table is built lazily on the first
 * User.Changed after enabling. Every later change redraws the progress bar and the point counter,
 * and moves the green highlight to the user's current rank.
 */
using drataVio.models;
using drataVio.core;
using scene;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the rank table. Rows alternate background by rank parity and can be switched to a
/// highlighted "current" style.
/// </summary>
public class RankItem : MonoBehaviour
{
    public Text rankNumber;
    public Image rankIcon;
    public Text rankName;
    public Image bgImage;

    /// <summary>
    /// One-based rank this row shows; SetNormal reads its parity.
    /// </summary>
    private int _rank;

    /// <summary>
    /// The light and dark styles use the same number and text colors and differ only in background
    /// alpha.
    /// </summary>
    private static readonly Color _lightBgColor = new Color32(235, 235, 235, 16);
    private static readonly Color _lightNumberColor = new Color32(235, 235, 235, 64);
    private static readonly Color _lightTextColor = new Color32(235, 235, 235, 255);
    private static readonly Color _darkBgColor = new Color32(0, 0, 0, 0);
    private static readonly Color _darkNumberColor = new Color32(235, 235, 235, 64);
    private static readonly Color _darkTextColor = new Color32(235, 235, 235, 255);

    private static readonly Color _currentBgColor = new Color32(0, 170, 61, 255);
    private static readonly Color _currentNumberColor = new Color32(41, 40, 39, 64);
    private static readonly Color _currentTextColor = new Color32(41, 40, 39, 255);

    public void Init(int rank)
    {
        _rank               = rank;
        rankNumber.text     = rank.ToString("N0");
        rankIcon.sprite     = Models.con.GetRankSprite(rank);
        rankName.text       = Models.i18n.Get("rank_" + rank);
        // Init always resets to the normal style, so a new row is never highlighted until
        // UpdateRankItems marks it.
        SetNormal();
    }

    public void SetCurrent()
    {
        bgImage.color     = _currentBgColor;
        rankNumber.color  = _currentNumberColor;
        rankName.color    = _currentTextColor;
    }

    public void SetNormal()
    {
        // Odd ranks get the transparent dark background and even ranks the faint light one. For
        // example, rank 3 is dark and rank 4 is light.
        if (_rank % 2 == 1)
        {
            bgImage.color    = _darkBgColor;
            rankNumber.color = _darkNumberColor;
            rankName.color   = _darkTextColor;
        }
        else
        {
            bgImage.color    = _lightBgColor;
            rankNumber.color = _lightNumberColor;
            rankName.color   = _lightTextColor;
        }
    }
}

public class RanksPage : prefabs.Page
{
    public RankItem rankItemPrefab;

    public Text rankPoints;
    public Slider progress;
    public Image currentRankIcon;
    public Image nextRankIcon;
    public GameObject leftCol;
    public GameObject rightCol;

    /// <summary>
    /// One-based rank currently highlighted. Its default of 0 means no row is highlighted yet.
    /// </summary>
    private int _currentRank;
    private RankItem[] _ranks;

    public override string GetTitle()
    {
        return Models.i18n.Get("ranksOverview");
    }

    private void OnEnable()
    {
        User.Changed += OnUserChange;
    }

    private void OnDisable()
    {
        User.Changed -= OnUserChange;
    }

    public void OnUserChange()
    {
        // Rows are created only once, on the first user change; later calls reuse the _ranks
        // array.
        if (_ranks == null) Init();
        UpdateCurrentRank(Models.user);
    }
    
    private void Init()
    {
        _ranks = new RankItem[Models.con.ranks.Length];
        // The first half of the ranks, rounded down, go to the left column. With 7 ranks, half is
        // 3: ranks 1 to 3 go left and ranks 4 to 7 go right.
        var half = Models.con.ranks.Length/2;
        for (int i = 0; i < Models.con.ranks.Length; ++i)
        {
            var col  = i < half ? leftCol : rightCol;
            var rank = col.AddInstance<RankItem>(rankItemPrefab);
            // Array index i holds rank i + 1, so rank r is found at _ranks[r - 1].
            rank.Init(i + 1);
            _ranks[i] = rank;
        }
    }

    private void UpdateCurrentRank(User user)
    {
        var ranks = Models.con.ranks;
        // A rank at or beyond the length of the thresholds array counts as maxed out. The bar is
        // full, total points show against the last threshold, and no next-rank icon is shown.
        if (user.rank >= ranks.Length)
        {
            progress.value       = 100f;
            rankPoints.text      = user.rankPoints.ToString("N0") + " / " + ranks[ranks.Length - 1].ToString("N0");
            currentRankIcon.sprite = Models.con.GetRankSprite(ranks.Length);
            nextRankIcon.sprite    = scene.ResourceHolder.emptySprite;
            UpdateRankItems(user);
            return;
        }

        progress.value    = user.rankProgress;
        // ranks holds point thresholds: ranks[r] is the total needed to leave rank r, and rank 0
        // starts at 0 points. Example: thresholds [100, 300, 600], rank 1 and 180 points give
        // lower 100 and upper 300.
        var rLowerBound = user.rank == 0 ? 0 : ranks[user.rank - 1];
        var rUpperBound = ranks[user.rank];
        var rPoints     = user.rankPoints;
        // The counter shows progress within the current rank only. In the example above it reads
        // "80 / 200".
        rankPoints.text     = (rPoints - rLowerBound).ToString("N0") + " / " + (rUpperBound - rLowerBound).ToString("N0");
        currentRankIcon.sprite = Models.con.GetRankSprite(user.rank);
        nextRankIcon.sprite    = Models.con.GetRankSprite(user.rank + 1);
        UpdateRankItems(user);
    }

    private void UpdateRankItems(User user)
    {
        // Nothing changes if the rank is unchanged, which keeps repeated User.Changed events from
        // redoing the highlight.
        if (user.rank == _currentRank)
            return;

        // The old row returns to its parity style before the new one is highlighted. Rank 0 has no
        // row, so it is skipped on both sides.
        if (_currentRank > 0)
            _ranks[_currentRank - 1].SetNormal();

        if (user.rank > 0) _ranks[user.rank - 1].SetCurrent();
        _currentRank = user.rank;
    }
}
