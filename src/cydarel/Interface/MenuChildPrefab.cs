/*
 * Creates one instance of a prefab under Parent on first call and returns it afterwards; if the
 * instance is destroyed, Unity's null check is true and a new one is made.
 */
using UnityEngine;

namespace cydarel.Interface
{
	public class MenuChildPrefab
	{
		public GameObject Prefab;
		public RectTransform Parent;

		[HideInInspector]
		public GameObject Instance;

		public GameObject Instantiate()
		{
			if (Instance != null)
			{
				return Instance;
			}
			Instance = GameObject.Instantiate(Prefab);
			Instance.transform.SetParent(Parent, false);
			return Instance;
		}
	}
}
