/*
 * Holds the shared info for the level in its scene. It restarts the level by asking LevelParent to
 * load the same scene again, which first unloads the current one.
 */
using Crossing.Services;
using FullInspector;
using cydarel.Promises;
using cydarel.Utilities;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Crossing.Levels
{
    public class Level : BaseBehavior
    {
        public SharedInstance<LevelInfo> Info;

        public void Restart()
        {
            LevelParent.Instance.Load(Info.Instance.SceneName);
        }
    }
}
