/*
 * A goal spawn point registers itself with LevelGoals when it starts and unregisters when it is
 * destroyed. When asked, it spawns one goal prefab chosen at random, placed exactly at this spawn
 * point as its child.
 */
using UnityEngine;

namespace Crossing.Levels.Goals
{
    public class GoalSpawn : MonoBehaviour
    {
        public string Name;
        public GameObject[] GoalPrefabs;

        private void Start()
        {
            // Registration happens in Start, so LevelGoals.Instance must already exist then.
            LevelGoals.Instance.Spawns.Add(this);
        }

        public void Spawn()
        {
            // The integer Random.Range excludes its upper bound, so each array index is equally
            // likely.
            GameObject prefab = GoalPrefabs[Random.Range(0, GoalPrefabs.Length)];
            GameObject instance = Instantiate(prefab);
            instance.name = prefab.name;

            // Passing false keeps local values. The two lines after it then set the goal exactly
            // on the spawn point with no extra offset or turn.
            instance.transform.SetParent(transform, false);
            instance.transform.localPosition = Vector3.zero;
            instance.transform.localRotation = Quaternion.identity;
        }

        private void OnDestroy()
        {
            if (LevelGoals.Instance)
                LevelGoals.Instance.Spawns.Remove(this);
        }
    }
}
