/*
 * Serializable record that holds only a leaderboard's display title.
 */
using System;
using FullInspector;

namespace Crossing.Services
{
	[Serializable]
	public class LeaderboardDefinition
	{
		public string Title;
	}
}
