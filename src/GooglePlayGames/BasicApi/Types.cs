namespace GooglePlayGames.BasicApi
{
    using GooglePlayGames.BasicApi.Multiplayer;

    /// <summary>
    /// Describes where the leaderboard scores start.
    /// </summary>
    public enum LeaderboardStart
    {
        /// <summary>
        /// Return the top scores for the leaderboard.
        /// </summary>
        TopScores = 1,

        /// <summary>
        /// Return the scores nearby the player's score.
        /// </summary>
        PlayerCentered = 2,
    }

    /// <summary>
    /// The collections of leaderboard entries to show.
    /// </summary>
    public enum LeaderboardCollection
    {
        /// <summary>
        /// The public-visible leaderboards only, this will include any
        /// social leaderboards.
        /// </summary>
        Public = 1,

        /// <summary>
        /// The social leaderboards only.
        /// </summary>
        Social = 2,
    }

    /// <summary>
    /// The leaderboard time span.
    /// </summary>
    public enum LeaderboardTimeSpan
    {
        /// <summary>
        /// Daily leaderboard.
        /// </summary>
        Daily = 1,

        /// <summary>
        /// Weekly leaderboard.
        /// </summary>
        Weekly = 2,

        /// <summary>
        /// Leaderboard across all time.
        /// </summary>
        AllTime = 3,
    }

    /// <summary>
    /// The gravity of the popup view (on Android) or overlay view (on iOS).
    /// </summary>
    public enum Gravity
    {
        /// <summary>
        /// These values equal Android's Gravity constants and are passed through as integers.
        /// </summary>
        TOP = 48,
        /// <summary>
        /// Vertical choices are TOP and BOTTOM. Combine one of them with a horizontal value by
        /// bitwise OR.
        /// </summary>
        BOTTOM = 80,
        /// <summary>
        /// LEFT and RIGHT pick the horizontal edge.
        /// </summary>
        LEFT = 3,
        RIGHT = 5,
        /// <summary>
        /// For example, TOP | CENTER_HORIZONTAL gives 48 | 1 = 49, which is top and centred. The
        /// enum has no Flags attribute, so the combined value has no name of its own.
        /// </summary>
        CENTER_HORIZONTAL = 1,
    }

    /// <summary>
    /// The quality level for the video.
    /// </summary>
    public enum VideoQualityLevel
    {
        /// <summary>
        /// The quality level has not be set.
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// Video will be standard definition quality.
        /// </summary>
        SD = 0,
        /// <summary>
        /// Video will HD quality.
        /// </summary>
        HD = 1,
        /// <summary>
        /// Video will in XHD quality.
        /// </summary>
        XHD = 2,
        /// <summary>
        /// Video will be full HD quality.
        /// </summary>
        FullHD = 3
    }

    /// <summary>
    /// The capture mode of the video.
    /// </summary>
    public enum VideoCaptureMode
    {
        /// <summary>
        /// The capture mode has not be set.
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// Captures the display as a video file. Saves as an MP4
        /// YouTube encoded file.
        /// </summary>
        File = 0,
        /// <summary>
        /// Captures the video as a stream to YouTube.
        /// </summary>
        Stream = 1
    }

    /// <summary>
    /// Capture states of the video overlay.
    /// </summary>
    public enum VideoCaptureOverlayState
    {
        /// <summary>
        /// The capture state has not be set.
        /// </summary>
        Unknown = -1,
        /// <summary>
        /// The capture overlay is shown and ready.
        /// </summary>
        Shown = 1,
        /// <summary>
        /// The capture overlay was shown and the player has started capturing.
        /// </summary>
        Started = 2,
        /// <summary>
        /// The capture overlay was shown and the player has stopped capturing.
        /// </summary>
        Stopped = 3,
        /// <summary>
        /// The capture overlay was dismissed without capture or capture already stopped.
        /// </summary>
        Dismissed = 4
    }

    /// <summary>
    /// Callback that notifies of an invitation received event.
    /// </summary>
    public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
}
