/*
 * Spawns traffic cars at this object's position on a timer and registers with TrafficController so
 * a shared spawn limit can apply. Each Update checks a chain of gates: spawning enabled, a
 * warm-up, the timer, distance from the last spawn, a per-spawner count, a front-zone block,
 * distance from the player and the global limit. When all of them pass, it instantiates a random
 * prefab, scatters it within a circle and launches it forward at a randomized speed. Destroyed
 * spawns are pruned from Spawns every frame, which frees room under the count limit.
 */
using System.Collections.Generic;
using FullInspector;
using UnityEngine;

namespace Crossing.Levels.Traffic
{
	public class TrafficSpawner : MonoBehaviour
	{
		public bool Spawning = true;

		[Header("Setup")]
		public float MinPlayerDistance;
		public GameObject[] Prefabs;
		public Transform Parent;
		public float SpawnRange;
		/// <summary>
		/// Distance the previously spawned car must have moved away from this spawner before
		/// another can appear.
		/// </summary>
		public float SpawnBlockRange;
		/// <summary>
		/// Caps how many live cars from this spawner may exist at once, compared against
		/// Spawns.Count.
		/// </summary>
		public float SpawnBlockCount;

		[Header("Timing")]
		public float StartingSpawnDelay;
		public float MinSpawnTime;
		public float MaxSpawnTime;

		[Header("Speed")]
		public float MinStartingSpeed;
		public float MaxStartingSpeed;
		public float StartingSpeedMinRatio;
		public float StartingSpeedMaxRatio;
		public float DesiredSpeed;

		[Header("Debug")]
		public List<GameObject> Spawns = new List<GameObject>();

		GameObject lastSpawnInstance;
		float nextSpawnTime;
		float lifeTime;

		LevelZoneRegisty zones;

		void Awake()
		{
			this.zones = GetComponent<LevelZoneRegisty>();

			// The first spawn waits for the starting delay plus one random interval, e.g. 2 +
			// Range(1, 3) seconds.
			this.nextSpawnTime = Time.time + this.StartingSpawnDelay + Random.Range(this.MinSpawnTime, this.MaxSpawnTime);
		}

		protected virtual void Start()
		{
			if(TrafficController.Instance)
				TrafficController.Instance.Spawners.Add(this);
		}

		void Update()
		{
			this.lifeTime += Time.deltaTime;

			float blockCarDistance = float.MaxValue;
			if(this.lastSpawnInstance)
			{
				blockCarDistance = Vector3.Distance(this.transform.position, this.lastSpawnInstance.transform.position);
			}


			var clearOfPlayer = true;
			if(PlayerCar.Instance)
			{
				var diff = this.transform.position - PlayerCar.Instance.transform.position;
				clearOfPlayer = diff.sqrMagnitude > this.MinPlayerDistance * this.MinPlayerDistance;
			}

			// No controller, or a SpawnLimit of zero or below, means no limit.
			var withinSpawnLimit = !TrafficController.Instance || TrafficController.Instance.SpawnLimit <= 0 || TrafficController.Instance.SpawnCount < TrafficController.Instance.SpawnLimit;

			var blockZoneActive = this.zones && zones.InZone(LevelZone.ZoneType.Front);

			if(this.Spawning && this.lifeTime > 0.5f && Time.time > this.nextSpawnTime && blockCarDistance > this.SpawnBlockRange && this.Spawns.Count < this.SpawnBlockCount && !blockZoneActive)
			{
				if(clearOfPlayer)
				{
					if(withinSpawnLimit)
					{
						// The timer is rearmed only after the player and limit checks pass, so a
						// spawn they block is retried every frame rather than after a full
						// interval. It is rearmed even when the prefab or Parent is missing.
						this.nextSpawnTime = Time.time + Random.Range(this.MinSpawnTime, this.MaxSpawnTime);

						var index = Random.Range(0, Prefabs.Length);
						var prefab = Prefabs[index];
						if(prefab && this.Parent != null)
							this.Spawn(prefab);
					}
				}
			}

			// Unity's overloaded bool drops destroyed cars, which frees room under
			// SpawnBlockCount.
			this.Spawns.RemoveAll(s => !s);
		}

		void Spawn(GameObject prefab)
		{
			lastSpawnInstance = GameObject.Instantiate(prefab);
			lastSpawnInstance.name = prefab.name;
			// Parented without keeping the world position; the world position and rotation are set
			// afterwards.
			lastSpawnInstance.transform.SetParent(this.Parent, false);
			this.Spawns.Add(lastSpawnInstance);

			// Random point within SpawnRange on the horizontal XZ plane.
			var offset = Random.insideUnitCircle * this.SpawnRange;
			lastSpawnInstance.transform.position = this.transform.position + new Vector3(offset.x, 0, offset.y);
			lastSpawnInstance.transform.rotation = this.transform.rotation;
			lastSpawnInstance.transform.localScale = prefab.transform.localScale;

			var traffic = lastSpawnInstance.GetComponent<TrafficCar>();
			if(traffic)
			{
				// tell it our desired speed
				traffic.DesiredSpeed = this.DesiredSpeed;
			}

			var car = lastSpawnInstance.GetComponent<Car>();
			var rigidbody = car.GetComponent<Rigidbody>();
			// Example: a maxspeed of 40 and a ratio of 0.5 give 20. A MinStartingSpeed of 25
			// raises that to 25, and a MaxStartingSpeed of 0 leaves it uncapped.
			var speed = car.CarController.maxspeed * Random.Range(this.StartingSpeedMinRatio, this.StartingSpeedMaxRatio);
			if(this.MinStartingSpeed > 0)
				speed = Mathf.Max(speed, this.MinStartingSpeed);
			if(this.MaxStartingSpeed > 0)
				speed = Mathf.Min(speed, this.MaxStartingSpeed);
			rigidbody.velocity = lastSpawnInstance.transform.forward * speed;
		}

		public virtual void OnDestroy()
		{
			if(TrafficController.Instance)
				TrafficController.Instance.Spawners.Remove(this);
		}
	}
}
