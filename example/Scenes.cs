using System.Collections.Generic;
using Crossing.Levels;
using Crossing.Services;
using FullInspector;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The builders of the menu scene and the level scenes, with blank placeholder art.
    /// </summary>
    public static class Scenes
    {
        public const string Menu = "Menu";

        public static readonly List<LevelInfo> Levels = new List<LevelInfo>
        {
            new LevelInfo { SceneName = "Downtown", LevelName = "Downtown", LevelDescription = "Rush hour. Everyone is late.", ScoreLeaderboard = LeaderboardName.Score },
            new LevelInfo { SceneName = "Docks", LevelName = "Docks", LevelDescription = "Cranes, crates and nowhere to park.", ScoreLeaderboard = LeaderboardName.Score }
        };

        public static void Register()
        {
            Engine.RegisterScene(Menu, BuildMenu);
            foreach (var level in Levels)
            {
                var info = level;
                Engine.RegisterScene(info.SceneName, () => BuildLevel(info));
            }
        }

        static Level LevelRoot(LevelParent parent, string sceneName)
        {
            var level = new GameObject(sceneName).AddComponent<Level>();
            level.Info = parent.Levels.Find(l => l.Instance.SceneName == sceneName) ?? parent.MenuLevel;
            return level;
        }

        static void BuildMenu()
        {
            LevelRoot(LevelParent.Instance, Menu);
        }

        static void BuildLevel(LevelInfo info)
        {
            LevelRoot(LevelParent.Instance, info.SceneName);
        }
    }
}
