/*
 * Plain record of one leaderboard row: rank position, shown name, score and whether the row
 * belongs to the signed-in player.
 */
using UnityEngine;

namespace Crossing.Services
{
	public class LeaderboardEntry
	{
		public int Position;
		public string Name;
		public int Score;
		public bool IsLocalPlayer;

		public LeaderboardEntry(int position, string name, int score, bool localPlayer = false)
		{
			this.Position = position;
			this.Name = name;
			this.Score = score;
			this.IsLocalPlayer = localPlayer;
		}
	}
}
