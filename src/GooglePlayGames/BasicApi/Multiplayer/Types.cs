/*
 * Delegate that receives a turn-based match and whether it should auto-launch.
 */
namespace GooglePlayGames.BasicApi.Multiplayer
{
    using System.Collections.Generic;  // for List

    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
