namespace Crossing.Services
{
    /// <summary>
    /// Score is the level's own board, the one LevelInfo.ScoreLeaderboard names.
    /// </summary>
    public enum LeaderboardName
    {
        Score,
        TotalDistance
    }
}
