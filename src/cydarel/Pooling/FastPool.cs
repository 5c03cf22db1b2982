using System;
using System.Collections.Generic;
using UnityEngine;

namespace cydarel
{
	public enum PoolItemNotificationType
	{
		None,
		Interface
	}

	/// <summary>
	/// A part of a pooled object that hears when the pool hands it out and takes it back.
	/// </summary>
	public interface IFastPoolItem
	{
		void OnFastInstantiate();
		void OnFastDestroy();
	}

	/// <summary>
	/// Keeps inactive copies of one prefab and hands them out again instead of making new ones.
	/// Init makes PreloadCount copies; FastDestroy keeps up to Capacity copies (0: no limit) and
	/// destroys the rest. A pool set up in the scene has its prefab and counts set there.
	/// </summary>
	[Serializable]
	public class FastPool
	{
		public GameObject SourcePrefab;
		public int PreloadCount;
		public int Capacity;
		public PoolItemNotificationType NotificationType;

		private readonly Stack<GameObject> cache = new Stack<GameObject>();
		private Transform cacheRoot;

		public FastPool()
		{
		}

		/// <summary>
		/// With warmOnLoad the pool is initialised at once under rootTransform.
		/// </summary>
		public FastPool(GameObject prefab, Transform rootTransform, bool warmOnLoad, int preloadCount, int capacity)
		{
			SourcePrefab = prefab;
			PreloadCount = preloadCount;
			Capacity = capacity;
			if (warmOnLoad)
			{
				Init(rootTransform);
			}
		}

		public int ID
		{
			get { return SourcePrefab.GetInstanceID(); }
		}

		public void Init(Transform rootTransform)
		{
			if (cacheRoot == null)
			{
				cacheRoot = new GameObject(SourcePrefab.name + " pool").transform;
				cacheRoot.SetParent(rootTransform, false);
			}
			while (cache.Count < PreloadCount)
			{
				var go = UnityEngine.Object.Instantiate(SourcePrefab, cacheRoot);
				go.SetActive(false);
				cache.Push(go);
			}
		}

		public GameObject FastInstantiate(Transform parent = null)
		{
			return FastInstantiate(SourcePrefab.transform.position, SourcePrefab.transform.rotation, parent);
		}

		public GameObject FastInstantiate(Vector3 position, Quaternion rotation, Transform parent = null)
		{
			GameObject go = null;
			while (go == null && cache.Count > 0)
			{
				go = cache.Pop();
			}
			if (go == null)
			{
				go = UnityEngine.Object.Instantiate(SourcePrefab, position, rotation, parent);
			}
			else
			{
				go.transform.SetParent(parent, false);
				go.transform.position = position;
				go.transform.rotation = rotation;
				go.SetActive(true);
			}
			Notify(go, true);
			return go;
		}

		public void FastDestroy(GameObject go)
		{
			if (go == null)
			{
				return;
			}
			Notify(go, false);
			if (Capacity > 0 && cache.Count >= Capacity)
			{
				UnityEngine.Object.Destroy(go);
				return;
			}
			go.SetActive(false);
			if (cacheRoot != null)
			{
				go.transform.SetParent(cacheRoot, false);
			}
			cache.Push(go);
		}

		public void FastDestroy<T>(T component) where T : Component
		{
			if (component != null)
			{
				FastDestroy(component.gameObject);
			}
		}

		/// <summary>
		/// Destroys the copies the pool keeps.
		/// </summary>
		public void ClearCache()
		{
			while (cache.Count > 0)
			{
				var go = cache.Pop();
				if (go != null)
				{
					UnityEngine.Object.Destroy(go);
				}
			}
		}

		private void Notify(GameObject go, bool instantiated)
		{
			if (NotificationType != PoolItemNotificationType.Interface)
			{
				return;
			}
			foreach (var item in go.GetComponentsInChildren<IFastPoolItem>(true))
			{
				if (instantiated)
				{
					item.OnFastInstantiate();
				}
				else
				{
					item.OnFastDestroy();
				}
			}
		}
	}
}
