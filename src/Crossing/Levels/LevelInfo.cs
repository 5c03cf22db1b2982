/*
 * Describes one level: the scene to load, its display name, picture and description, its score
 * leaderboard and whether the car can be chosen.
 */
using FullInspector;
using Crossing.Services;
using UnityEngine;

namespace Crossing.Levels
{
	public class LevelInfo
	{
		public string SceneName;
		public string LevelName;
		public Sprite LevelImage;
		[Multiline(40)]
		public string LevelDescription;
		public LeaderboardName ScoreLeaderboard;
        public bool CanChooseCar = true;
	}
}
