using System.Collections.Generic;
using UnityEngine;

namespace cydarel
{
	/// <summary>
	/// The scene's pools by ID, and the parent of pooled effects.
	/// </summary>
	public class FastPoolManager : MonoBehaviour
	{
		public static FastPoolManager Instance;

		public Dictionary<int, FastPool> Pools = new Dictionary<int, FastPool>();

		private void Awake()
		{
			Instance = this;
		}
	}
}
