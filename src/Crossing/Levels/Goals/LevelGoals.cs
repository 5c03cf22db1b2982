/*
 * Tracks the level's goals and picks the one nearest the player as ActiveGoal each frame. It
 * relays each registered goal's completion and failure through OnGoalComplete and OnGoalFail.
 * Goals join the list through AddGoal, which also subscribes to their events, and leave it through
 * RemoveGoal or by being destroyed. When an infinite level generator exists, each spawned module
 * with goal placeholders gets one of them enabled at random. Spawn points queued in Spawns are
 * spawned on the next Update, and then the queue is emptied.
 */
using System;
using System.Collections.Generic;
using Crossing.Levels.Generators;
using Crossing.Levels.Traffic;
using FullInspector;
using cydarel.Utilities;
using UnityEngine;

namespace Crossing.Levels.Goals
{
    public class LevelGoals : BaseBehavior
    {
        public List<Goal> Goals = new List<Goal>();
        public Goal ActiveGoal;
        public List<GoalSpawn> Spawns = new List<GoalSpawn>();
        /// <summary>
        /// Set in Awake and cleared in OnDestroy; other code reaches the goal manager through it.
        /// </summary>
        public static LevelGoals Instance;

        public SafeEvent<Goal> OnGoalComplete = new SafeEvent<Goal>();

        public SafeEvent<Goal> OnGoalFail = new SafeEvent<Goal>();

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        private void Start()
        {
            if (InfiniteLevelGenerator.InfiniteInstance)
            {
                InfiniteLevelGenerator.InfiniteInstance.OnSpawn.AddListener(OnModuleSpawn, true);
            }
        }

        private void Update()
        {
            if (PlayerCar.Instance)
            {
                var shortestDistance = float.MaxValue;

                // Drops goals whose objects were destroyed, using Unity's overloaded null test, so
                // the distance loop never reads a dead transform.
                Goals.RemoveAll(g => !g);

                // Squared distances keep the same ordering as real distances without a square
                // root. If Goals is empty, ActiveGoal keeps whatever it held before.
                foreach (var goal in Goals)
                {
                    var distance = (goal.transform.position - PlayerCar.Instance.transform.position).sqrMagnitude;
                    if (distance < shortestDistance)
                    {
                        ActiveGoal = goal;
                        shortestDistance = distance;
                    }
                }
            }

            // Each registered spawn point spawns its goal once; the point stays, holding the goal.
            Spawns.ForEach(s => s.Spawn());
            Spawns.Clear();
        }

        private float GetChanceToSpawn()
        {
            // Falls by 0.2 per goal from 0.5: 0 goals give 0.5, 1 gives 0.3, 2 give 0.1, and 3 or
            // more clamp to 0.
            return Mathf.Clamp01(0.5f - Goals.Count * 0.2f);
        }

        private void GoalCompleted(Goal goal)
        {
            Debug.Log("Goal completed " + goal.Name, goal);
            OnGoalComplete.Invoke(goal);
        }

        private void GoalFailed(Goal goal)
        {
            Debug.Log("Goal failed " + goal.Name, goal);
            OnGoalFail.Invoke(goal);
        }

        public void AddGoal(Goal goal)
        {
            // Goals is a plain list, so adding the same goal twice lists it twice, and RemoveGoal
            // takes out one entry per call.
            Goals.Add(goal);
            goal.OnCompleted.AddListener(GoalCompleted, true);
            goal.OnFail.AddListener(GoalFailed, true);
        }

        public void RemoveGoal(Goal goal)
        {
            Goals.Remove(goal);
            goal.OnCompleted.RemoveListener(GoalCompleted);
            goal.OnFail.RemoveListener(GoalFailed);
        }

        private void OnModuleSpawn(InfiniteLevelModule module)
        {
            if (module.GoalPlaceholders.Count > 0)
            {
                // Integer Random.Range excludes its maximum, so with 3 placeholders the index is
                // 0, 1 or 2.
                var index = UnityEngine.Random.Range(0, module.GoalPlaceholders.Count);
                module.GoalPlaceholders[index].Enabled = true;
            }
        }

        private void OnDestroy()
        {
            Instance = null;

            if (InfiniteLevelGenerator.InfiniteInstance)
            {
                InfiniteLevelGenerator.InfiniteInstance.OnSpawn.RemoveListener(OnModuleSpawn);
            }
        }
    }
}
