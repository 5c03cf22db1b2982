/*
 * Builds one prefab instance per item under Parent, hands each item and its object to the fill
 * callback, and keeps the objects so Clear can destroy them.
 */
using FullInspector;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace cydarel.Interface
{
	public class MenuList<L>
	{
		[InspectorCategory("Setup")]
		public GameObject Prefab;
		[InspectorCategory("Setup")]
		public Transform Parent;

		[InspectorCategory("Debug")]
		public List<GameObject> Instances = new List<GameObject>();

		public void Instantiate(IEnumerable<L> list, Action<L, GameObject> fill)
		{
			// Objects from an earlier call are only forgotten here, not destroyed, so Clear must
			// run first if they should go.
			Instances.Clear();

			foreach (var item in list)
			{
				var obj = GameObject.Instantiate(Prefab.gameObject);
				obj.transform.SetParent(Parent, false);
				fill(item, obj);
				Instances.Add(obj);
			}
		}

		public void Clear()
		{
			foreach (var obj in Instances)
			{
				GameObject.Destroy(obj.gameObject);
			}
			Instances.Clear();
		}
	}
}
