/*
 * Turns this object about Axis in its local space at Speed degrees per second.
 */
using FullInspector;
using UnityEngine;

namespace Crossing.Utility
{
	public class Rotate : BaseBehavior
	{
		public float Speed;
		public Vector3 Axis;

		void Update()
		{
			transform.Rotate(Axis, Speed * Time.deltaTime);
		}
	}
}
