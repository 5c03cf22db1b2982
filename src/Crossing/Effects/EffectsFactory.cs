/*
 * Keeps pools of particle and pickup effects and spawns them, plus plain prefab instances, through
 * static calls on the single Instance. Awake sets Instance, ties Clear to level unloading and
 * initializes every pool; Start then registers each pool with the pool manager by its ID.
 * Explosion combines a physics query, damage and force with a pooled blast. The static methods
 * assume Awake has run, and Awake assumes LevelParent and FastPoolManager already have their
 * instances.
 */
using UnityEngine;
using cydarel;
using Crossing.Levels;
using Crossing.Levels.Pedestrians;
using Crossing.Levels.Traffic;
using System.Collections.Generic;

namespace Crossing.Effects {
	#pragma warning disable 1591

	public class EffectsFactory : MonoBehaviour {
		public static EffectsFactory Instance;

		public FastPool SparksFastPool;
		public FastPool HitFastPool;
		public FastPool MuzzleFlashFastPool;
		public FastPool LargeExplosionFastPool;

		public FastPool PickupFastPool;
		public FastPool PickupFoodFastPool;
		public FastPool PickupCoinFastPool;

		public LayerMask ExplosionLayers;

		protected void Awake() {
			Instance = this;

			// Everything parented under this object is destroyed when a level unloads.
			LevelParent.Instance.OnUnloadLevel.AddListener(() => {
				Clear();
			});

			SparksFastPool.Init(FastPoolManager.Instance.transform);
			HitFastPool.Init(FastPoolManager.Instance.transform);
			MuzzleFlashFastPool.Init(FastPoolManager.Instance.transform);
			LargeExplosionFastPool.Init(FastPoolManager.Instance.transform);
			PickupFastPool.Init(FastPoolManager.Instance.transform);
			PickupFoodFastPool.Init(FastPoolManager.Instance.transform);
			PickupCoinFastPool.Init(FastPoolManager.Instance.transform);
		}

		private void Start() {
			FastPoolManager.Instance.Pools.Add(SparksFastPool.ID, SparksFastPool);
			FastPoolManager.Instance.Pools.Add(HitFastPool.ID, HitFastPool);
			FastPoolManager.Instance.Pools.Add(MuzzleFlashFastPool.ID, MuzzleFlashFastPool);
			FastPoolManager.Instance.Pools.Add(LargeExplosionFastPool.ID, LargeExplosionFastPool);
			FastPoolManager.Instance.Pools.Add(PickupFastPool.ID, PickupFastPool);
			FastPoolManager.Instance.Pools.Add(PickupFoodFastPool.ID, PickupFoodFastPool);
			FastPoolManager.Instance.Pools.Add(PickupCoinFastPool.ID, PickupCoinFastPool);
		}

		/// <summary>
		/// These spawns go under the pool manager's transform; SpawnHit alone parents under this
		/// object, which Clear empties.
		/// </summary>
		public static GameObject SpawnSparks(Vector3 position, Quaternion rotation = default(Quaternion)) {
			return Instance.SparksFastPool.FastInstantiate(position, rotation, FastPoolManager.Instance.transform);
		}

		public static GameObject SpawnHit(Vector3 position, Quaternion rotation = default(Quaternion)) {
			return Instance.HitFastPool.FastInstantiate(position, rotation, Instance.transform);
		}

		public static GameObject SpawnLargeExplosion(Vector3 position, Quaternion rotation = default(Quaternion)) {
			return Instance.LargeExplosionFastPool.FastInstantiate(position, rotation, FastPoolManager.Instance.transform);
		}

		public static GameObject SpawnMuzzleFlash(Vector3 position, Quaternion rotation = default(Quaternion)) {
			return Instance.MuzzleFlashFastPool.FastInstantiate(position, rotation, FastPoolManager.Instance.transform);
		}

		public static GameObject SpawnPickup(Vector3 position, Quaternion rotation = default(Quaternion)) {
			return Instance.PickupFastPool.FastInstantiate(position, rotation, FastPoolManager.Instance.transform);
		}

		public static GameObject SpawnPickupFood(Vector3 position, Quaternion rotation = default(Quaternion)) {
			return Instance.PickupFoodFastPool.FastInstantiate(position, rotation, FastPoolManager.Instance.transform);
		}

		public static GameObject SpawnPickupCoin(Vector3 position, Quaternion rotation = default(Quaternion)) {
			return Instance.PickupCoinFastPool.FastInstantiate(position, rotation, FastPoolManager.Instance.transform);
		}

		public static GameObject Explosion(Vector3 position, float radius, float force, float damage) {
			return Explosion(position, radius, force, damage, Instance.ExplosionLayers);
		}

		public static GameObject Explosion(Vector3 position, float radius, float force, float damage, LayerMask layers) {
			// A car or body with several colliders on these layers is damaged or pushed once.
			var cols = Physics.OverlapSphere(position, radius, layers);
			var hit = new HashSet<Component>();
			foreach (var col in cols) {

				// Force is reset for each collider. A pedestrian's collider kills it and cuts the
				// force to a tenth, so 500 becomes 50 for the push below.
				var f = force;

				Pedestrian p = col.GetComponentInParent<Pedestrian>();
				if (p) {
					p.Die(0);
					f *= 0.1f;
				}

				Car c = col.GetComponentInParent<Car>();
				if (c && hit.Add(c)) {
					float dist = Vector3.Distance(c.transform.position, position);
					// Damage falls off linearly with the car's distance from the centre. With
					// radius 10 and distance 4 this gives (10 - 4) / 10 = 0.6 of damage; at or
					// beyond the radius it is 0.
					float dam = Mathf.Clamp01((radius - dist) / radius) * damage;
					c.AddDamage(dam);
				}

				Rigidbody r = col.GetComponentInParent<Rigidbody>();
				if (r && hit.Add(r)) {
					// The 2 is AddExplosionForce's upwards modifier, which lifts the push as if it
					// came from below the centre.
					r.AddExplosionForce(f, position, radius, 2f);
				}
			}

			// The blast effect is spawned facing up whether or not anything was hit, and it is
			// what the call returns.
			return SpawnLargeExplosion(position, Quaternion.LookRotation(Vector3.up));
		}

		/// <summary>
		/// The object is parented with worldPositionStays false and only then given a world
		/// rotation and position, so it ends up at exactly the given pose under this object. A time
		/// of zero or less skips the timed Destroy and leaves the object to Clear.
		/// </summary>
		public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation = default(Quaternion), float time = 5f) {
			var go = Instantiate<GameObject>(prefab, Vector3.zero, Quaternion.identity);
			go.name = prefab.name;
			go.transform.SetParent(Instance.transform, false);
			go.transform.rotation = rotation;
			go.transform.position = position;

			if (time > 0)
				Destroy(go, time);

			return go;
		}

		public static GameObject SpawnRandom(GameObject[] prefabs, Vector3 position, Quaternion rotation = default(Quaternion), float time = 5f) {
			if (prefabs == null || prefabs.Length <= 0)
				return null;

			// Random.Range with ints excludes the top, so the index runs from 0 to Length - 1.
			return Spawn(prefabs[UnityEngine.Random.Range(0, prefabs.Length)], position, rotation, time);
		}

		/// <summary>
		/// Each prefab gets its own instance at the same pose, and the array keeps the prefabs'
		/// order.
		/// </summary>
		public static GameObject[] Spawn(GameObject[] prefabs, Vector3 position, Quaternion rotation = default(Quaternion), float time = 5f) {
			var go = new GameObject[prefabs.Length];

			for (int i = 0; i < prefabs.Length; ++i) {
				var prefab = prefabs[i];
				var p = Instantiate<GameObject>(prefab, Vector3.zero, Quaternion.identity);
				p.name = prefab.name;
				p.transform.SetParent(Instance.transform, false);
				p.transform.rotation = rotation;
				p.transform.position = position;

				if (time > 0)
					Destroy(p, time);

				go[i] = p;
			}

			return go;
		}

		public static void Clear() {
			// Destroy takes effect at the end of the frame, so childCount and the indices stay
			// stable while the loop runs.
			for (int i = 0; i < Instance.transform.childCount; ++i) {
				Destroy(Instance.transform.GetChild(i).gameObject);
			}
		}
	}
	#pragma warning restore 1591
}
