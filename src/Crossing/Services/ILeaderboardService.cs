using System.Collections.Generic;
using cydarel.Promises;

namespace Crossing.Services
{
    /// <summary>
    /// A service that keeps scores and serves the boards; picked up as the leaderboard role by the
    /// manager.
    /// </summary>
    public interface ILeaderboardService : IService
    {
        Promise SubmitScore(LeaderboardName name, int score);
        Promise RefreshLeaderboards();
        LeaderboardEntry GetPlayerPosition(LeaderboardName name);
        List<LeaderboardEntry> GetTopLeaderboard(LeaderboardName name);
        List<LeaderboardEntry> GetLeaderboardAroundPlayer(LeaderboardName name);
    }
}
