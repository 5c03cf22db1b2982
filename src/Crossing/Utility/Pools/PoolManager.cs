/*
 * Runs queued actions a few at a time so the work is spread over frames, and holds the prefab
 * lists that placeholders search by name. Callers append to FrameQueue through the static
 * Instance. Update runs up to FrameActionLimit actions in order each frame, and a coroutine
 * started in Awake runs one more after each frame ends. Switching to the Loading state empties the
 * queue, so any actions still pending are dropped.
 */
using Crossing.Levels.Pedestrians;
using Crossing.Levels.Powerups;
using Crossing.Levels.Props;
using Crossing.Levels.Traffic;
using Crossing.Levels.Goals;
using FullInspector;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Crossing.Utility.Pools
{
	public class PoolManager : BaseBehavior
	{
		public static PoolManager Instance;

		[InspectorCollectionPager(AlwaysHide = true)]
		public List<Pedestrian> PedestrianPrefabs = new List<Pedestrian>();

		[InspectorCollectionPager(AlwaysHide = true)]
		public List<TrafficCar> CarPrefabs = new List<TrafficCar>();

		[InspectorCollectionPager(AlwaysHide = true)]
		public List<Powerup> PowerupPrefabs = new List<Powerup>();

		[InspectorCollectionPager(AlwaysHide = true)]
		public List<Prop> PropPrefabs = new List<Prop>();

        [InspectorCollectionPager(AlwaysHide = true)]
        public List<Goal> GoalPrefabs = new List<Goal>();

        [InspectorCollectionPager(AlwaysHide = true)]
        public List<GoalSpawn> GoalSpawnPrefabs = new List<GoalSpawn>();

        [HideInInspector]
		public List<Action> FrameQueue = new List<Action>();

		public int FrameActionLimit = 3;

		//-----------------------------------------------------------------------------
		// Events
		// ----------------------------------------------------------------------------

		protected override void Awake()
		{
			base.Awake();

			Instance = this;

			StartCoroutine(StartFrameQueue());
		}

		void Start()
		{
			StateManager.Instance.OnChange.AddListener((from, to) => {
				if (to == State.Loading)
					ClearFrameQueue();
			});
		}

		void Update()
		{
			// With the default limit of 3 and ten actions queued, Update runs three and the
			// end-of-frame step runs one, leaving six. A limit of 0 leaves only the end-of-frame
			// step.
			for (int i = 0; i < FrameActionLimit && FrameQueue.Count > 0; i++)
			{
				var action = FrameQueue[0];

				// The action is removed before it is called, so an action that throws is not run
				// again.
				FrameQueue.RemoveAt(0);
				action();
			}
		}

		IEnumerator StartFrameQueue()
		{
			while(true)
			{
				if(FrameQueue.Count > 0)
				{
					var action = FrameQueue[0];

					FrameQueue.RemoveAt(0);
					action();
				}
                
				yield return new WaitForEndOfFrame();
			}
		}

		//-----------------------------------------------------------------------------
		// Public
		// ----------------------------------------------------------------------------

		public void ClearFrameQueue()
		{
			FrameQueue.Clear();
		}

		void OnDestroy()
		{
			if(Instance == this)
				Instance = null;
		}
	}
}
